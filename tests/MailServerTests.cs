/*
 * Sends results mail through SendMail.sendmail to a local mail server on port 587 and checks the
 * .eml files that server saved in stubs/outbox. Each test counts the outbox before sending and
 * compares the count afterwards, so earlier runs can leave messages there. The last file by sorted
 * name is taken as the new message. Send changes the process's current folder. The assembly-wide
 * switch that turns off parallel tests, set in SendMailTests, keeps that change from clashing with
 * other tests.
 */
using System;
using System.IO;
using System.Linq;
using SendAutoAPITestResults;
using Xunit;

namespace SendAutoAPITestResults.Tests
{
    /// <summary>
    /// SendMail.sendmail against the running stand-in mail server (stubs/smtp_server.py), which
    /// saves each accepted message to stubs/outbox.
    /// </summary>
    public class MailServerTests
    {
        /// <summary>
        /// This is four folders above the build output folder. The outbox path here and the stub
        /// script path in StartTests both rely on it being the repository root.
        /// </summary>
        public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        static readonly string OutboxPath = Path.Combine(Repo, "stubs", "outbox");

        public static string[] Outbox()
        {
            // A missing folder gives an empty array, so a first run counts zero before sending.
            return Directory.Exists(OutboxPath) ? Directory.GetFiles(OutboxPath, "*.eml").OrderBy(f => f).ToArray() : new string[0];
        }

        static bool Send(string password)
        {
            // sendmail lists the folder C:\\ for zips: here a folder of that name in the working folder.
            string work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(work, @"C:\\"));
            Directory.SetCurrentDirectory(work);
            return SendMail.sendmail("QA_Autotest@qa-mail.example", "QA Automation", "Passed-API tests", "<p>All passed</p>",
                "", "localhost", 587, "qa_autotest@example.com", password);
        }

        [Fact]
        public void SentMail_ArrivesWithSubject_Recipients_AndHtmlBody()
        {
            int before = Outbox().Length;

            Assert.True(Send("SamplePassword1"));

            string[] mails = Outbox();
            Assert.Equal(before + 1, mails.Length);
            string mail = File.ReadAllText(mails.Last());
            Assert.Contains("Subject: Passed-API tests", mail);
            Assert.Contains("To: dev1@example.com, dev2@example.com", mail);
            Assert.Contains("Cc: qa1@example.com, qa2@example.com", mail);
            Assert.Contains("Content-Type: text/html", mail);
            Assert.Contains("<p>All passed</p>", mail);
        }

        [Fact]
        public void WrongPassword_ReturnsFalse_AndNothingArrives()
        {
            int before = Outbox().Length;

            Assert.False(Send("wrong"));
            Assert.Equal(before, Outbox().Length);
        }
    }
}
