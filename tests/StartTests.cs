/*
 * Runs the whole program through stubs/c_drive.sh against a temporary folder laid out as a drive,
 * then checks the one mail it leaves in the outbox. WriteDrive writes the build text, setup.iss
 * with database settings, a TestResult.zip and, when given, a report.xml under TestResult. Run
 * starts the script from the repository root and requires exit code 0. It returns the newest saved
 * message with its quoted-printable encoding undone, so the asserts can match plain HTML.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SendAutoAPITestResults.Tests
{
    /// <summary>
    /// Each job as the README starts it: stubs/c_drive.sh runs the program on a drive that the
    /// test writes, and the mail is read from what the stand-in mail server saved.
    /// </summary>
    public class StartTests
    {
        static string WriteDrive(string report)
        {
            string drive = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(drive, "Install", "IE"));
            Directory.CreateDirectory(Path.Combine(drive, "TestResult"));
            File.WriteAllText(Path.Combine(drive, "build_version.txt"), "Build 3.2.0.145\nInstalled on API-TEST-01\n");
            File.WriteAllText(Path.Combine(drive, "Install", "IE", "setup.iss"), "[Setup]\nMongoDbServer1=mongo1.example.com:27017\n"
                + "MongoDbReplicaSetName=rs0\nMongoDbUsername=apitest\nMongoDbPassword=Secr3tDbPwd\n");
            File.WriteAllText(Path.Combine(drive, "TestResult.zip"), "zip");
            // A null report leaves TestResult empty, which is the case where no results exist.
            if (report != null)
            {
                File.Copy(report, Path.Combine(drive, "TestResult", "report.xml"));
            }
            return drive;
        }

        /// <summary>Runs the program on the drive and returns the mail it sent, quoted-printable decoded.</summary>
        static string Run(string drive)
        {
            int before = MailServerTests.Outbox().Length;
            var start = new ProcessStartInfo("bash", "stubs/c_drive.sh \"" + drive + "\"")
            {
                WorkingDirectory = MailServerTests.Repo,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process program = Process.Start(start))
            {
                string output = program.StandardOutput.ReadToEnd() + program.StandardError.ReadToEnd();
                program.WaitForExit();
                // The collected output becomes the assert message, so a failing run shows what the
                // script printed.
                Assert.True(program.ExitCode == 0, output);
            }
            string[] mails = MailServerTests.Outbox();
            Assert.Equal(before + 1, mails.Length);
            // Soft line breaks, an equals sign at a line end, are removed first so that escapes
            // split across lines join up before decoding.
            string mail = Regex.Replace(File.ReadAllText(mails.Last()), "=\r?\n", "");
            // Each =XX becomes the character with that hex value; for example, =3D becomes an
            // equals sign. One escape makes one char.
            return Regex.Replace(mail, "=([0-9A-F]{2})", m => ((char)Convert.ToByte(m.Groups[1].Value, 16)).ToString());
        }

        /// <summary>
        /// Built once from the app config's MailTitle and today's short date. The asserts add the
        /// Failure- or Passed- prefix.
        /// </summary>
        static readonly string Subject = ConfigurationManager.AppSettings["MailTitle"] + "-" + DateTime.Today.ToShortDateString();

        [Fact]
        public void ResultsMail_IsFailureWithTheFailingCase_AndPassedWhenAllPass()
        {
            // Three cases with one failure give 2 passing of 3, or 66.67 percent, shown truncated
            // as 66%.
            string mail = Run(WriteDrive(SendMailTests.Report(3, 0, 1, "<testcase name=\"GetUser\" time=\"1\"/><testcase name=\"ListUsers\" time=\"1\"/>"
                + "<testcase name=\"CreateUser\" time=\"2\"><failure type=\"AssertionError\"/></testcase>")));

            Assert.Contains("Subject: Failure-" + Subject, mail);
            Assert.Contains(">CreateUser</td>", mail);
            Assert.Contains(">AssertionError</td>", mail);
            Assert.Contains(">66%</td>", mail);
            Assert.Contains(">Build 3.2.0.145<br />Installed on API-TEST-01<br /></td>", mail);
            // The setup password must show only as asterisks and never appear in the mail. The
            // second database line uses values not written to this drive.
            Assert.Contains(">mongo1.example.com:27017;name:apitest;Password:******;ReplicaSetName:rs0</td>", mail);
            Assert.Contains(">mongodb2.example.com:27017;name:apitest;Password:******;ReplicaSetName:rsdraromex1</td>", mail);
            Assert.DoesNotContain("Secr3tDbPwd", mail);
            Assert.Contains("filename=TestResult.zip", mail);

            // A second run in the same test, now with zero failures, must switch the subject to
            // Passed.
            mail = Run(WriteDrive(SendMailTests.Report(3, 0, 0, "<testcase name=\"GetUser\" time=\"1\"/><testcase name=\"ListUsers\" time=\"1\"/>"
                + "<testcase name=\"CreateUser\" time=\"2\"/>")));

            Assert.Contains("Subject: Passed-" + Subject, mail);
            Assert.Contains("Build Status: Pass", mail);
            Assert.DoesNotContain("Failure TestCase:", mail);
        }

        [Fact]
        public void NoResultsMail_IsFailure_AndSaysNoResultsExist()
        {
            string mail = Run(WriteDrive(null));

            Assert.Contains("Subject: Failure-" + Subject, mail);
            Assert.Contains("Automated tests are not performed, NO Test Results exist, Please double check!", mail);
        }
    }
}
