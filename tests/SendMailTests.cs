/*
 * Runs SendMail's report parsing, HTML body building, setup file reading and text reading on small
 * files written to temp, and checks the values and markup they produce. Report builds a testsuites
 * document whose counts come from its arguments, not from the testcase elements passed in.
 * StartTests reuses it. PrepareBody runs the parse steps before the body builder, so the body sees
 * counts and failures from the same report.
 */
using System.IO;
using SendAutoAPITestResults;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SendAutoAPITestResults.Tests
{
    /// <summary>
    /// The rules that the results mail rests on, through SendMail's own methods. SendMail keeps
    /// its state in static fields, so each test resets what it relies on.
    /// </summary>
    public class SendMailTests
    {
        static string WriteFile(string text)
        {
            // GetTempFileName makes an empty file with a unique name, so tests never share an
            // input file.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        internal static string Report(int tests, int errors, int failures, string cases)
        {
            return WriteFile("<testsuites><testsuite name=\"ApiSuite\" tests=\"" + tests + "\" errors=\"" + errors
                + "\" failures=\"" + failures + "\" time=\"12.5\">" + cases + "</testsuite></testsuites>");
        }

        static string PrepareBody(string report)
        {
            SendMail.bodystr.Clear();
            SendMail.FailureTestcase = 0;
            SendMail.ResultsFile = report;
            SendMail.ParserReport(report);
            SendMail.ParserTestCase_count(report);
            return SendMail.PrepareHemlBody(report, "url", "db1", "db2", "jenkins", "version");
        }

        [Fact]
        public void ParserReport_PassTestSubtractsErrorsAndFailures_AndPassRateIsTruncated()
        {
            // 400 tests with 1 error and 1 failure leave 398 passing. 398 of 400 is 99.5 percent,
            // and the expected 99 shows the rate is truncated, not rounded.
            SendMail.ParserReport(Report(400, 1, 1, ""));

            Assert.Equal(398, SendMail.PassTest);
            Assert.Equal(99, SendMail.PassRate);
        }

        [Fact]
        public void Body_HasOneRowPerFailingCase_WithItsLastFailureType()
        {
            // GetUser has two failure elements, and only the later type, AssertionError, is
            // expected in the body. ListUsers has none and gets no row.
            string body = PrepareBody(Report(3, 0, 2,
                "<testcase name=\"GetUser\" time=\"1\"><failure type=\"Timeout\"/><failure type=\"AssertionError\"/></testcase>"
                + "<testcase name=\"ListUsers\" time=\"1\"/>"
                + "<testcase name=\"DeleteUser\" time=\"1\"><failure type=\"HttpError\"/></testcase>"));

            Assert.Contains("Build Status: Failure", body);
            Assert.Contains("Failure TestCase:", body);
            Assert.Contains(">GetUser</td>", body);
            Assert.Contains(">AssertionError</td>", body);
            Assert.DoesNotContain("Timeout", body);
            Assert.Contains(">DeleteUser</td>", body);
            Assert.Contains(">HttpError</td>", body);
            Assert.DoesNotContain("ListUsers", body);
        }

        [Fact]
        public void Body_OfAllPassingReport_SaysPassAndHasNoFailureTable()
        {
            string body = PrepareBody(Report(2, 0, 0,
                "<testcase name=\"GetUser\" time=\"1\"/><testcase name=\"ListUsers\" time=\"1\"/>"));

            // With zero errors and zero failures the body reports Pass and leaves out the failure
            // table, so no case name appears.
            Assert.Contains("Build Status: Pass", body);
            Assert.DoesNotContain("Failure TestCase:", body);
            Assert.DoesNotContain("GetUser", body);
        }

        [Fact]
        public void SetupIss_GivesServer_ReplicaSet_AndCredentials_OrNullWithoutThem()
        {
            string iss = WriteFile("[Setup]\nMongoDbServer1=db.example.com:27017\nMongoDbReplicaSetName=rs0\n"
                + "MongoDbUsername=tester\nMongoDbPassword=secret\n");

            SendMail.ReadMongoDbServer1FromISS(iss, "MongoDbServer1", "MongoDbReplicaSetName");

            // The server value is split at the colon into host and port.
            Assert.Equal("db.example.com", SendMail.MongoDbServer1IP);
            Assert.Equal("27017", SendMail.MongoDbServer1Port);
            Assert.Equal("rs0", SendMail.MongoDb1ReplicaSetName);
            // Credentials come back as one string, with each part led by a semicolon. A file
            // without both keys gives null.
            Assert.Equal(";name:tester;Password:secret", SendMail.ReadTextByLine(iss, "MongoDbUsername", "MongoDbPassword"));
            Assert.Null(SendMail.ReadTextByLine(WriteFile("[Setup]\n"), "MongoDbUsername", "MongoDbPassword"));
        }

        [Fact]
        public void Read_JoinsLinesWithBreaks_AndGivesNullForEmptyFile()
        {
            // Every line, the last one included, is followed by a break tag. An empty file gives
            // null, not an empty string.
            Assert.Equal("Build 1.2.3<br />Installed 2026-12-13<br />", SendMail.Read(WriteFile("Build 1.2.3\nInstalled 2026-12-13\n")));
            Assert.Null(SendMail.Read(WriteFile("")));
        }
    }
}
