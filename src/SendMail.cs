/*
 * Builds and sends an HTML mail summarizing an XML test report made of testsuites, testsuite and
 * testcase elements. MailSending drives each run: it reads settings and two local files for build
 * and database details, calls ParserReport and ParserTestCase_count to fill the static counters,
 * PrepareHemlBody to render them, and sendmail to deliver the result. All data moves through
 * public static fields and the shared bodystr builder, so the parsers must run before the body is
 * built. The subject gets a Passed or Failure prefix from the pass rate, and a failed send sets a
 * nonzero process exit code.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Mail;
using System.IO;
using System.Configuration;
using System.Xml;
using System.Xml.XPath;

namespace SendAutoAPITestResults
{
    public class SendMail
    {
        #region Fields
        
        
        /// <summary>
        /// Default host; MailSending replaces it with the SMTPHost setting whenever that setting
        /// exists.
        /// </summary>
        public static string SMTPHost = "smtp.office365.com";      //SMTP Server Address   
        /// <summary>
        /// The port has no setting and is passed to sendmail as it stands.
        /// </summary>
        public static int SMTPPort = 587;
        public static string SMTPuser = string.Empty;
        public static string SMTPpass = string.Empty;

        /// <summary>
        /// Raw attribute strings from the first testsuite element, filled by ParserReport and
        /// printed unchanged in the summary table; they stay empty when the report has no
        /// testsuite.
        /// </summary>
        public static string TotalTest = string.Empty;
        public static string ErrorTest = string.Empty;
        public static string FailureTest = string.Empty;
        public static string TestSuiteName = string.Empty;
        public static string ExcuteTime = string.Empty;
        /// <summary>
        /// Number of testcase elements with at least one failure child. ParserTestCase_count sets
        /// it before the body is built, PrepareHemlBody shows the failure table only when it is
        /// above zero, and ParserTestCase adds to it again while writing rows.
        /// </summary>
        public static int FailureTestcase = 0;

        /// <summary>
        /// Computed by ParserReport from the totals; PassRate is a whole-number percentage that
        /// decides both the status line and the subject prefix.
        /// </summary>
        public static int PassTest = 0;
        public static int PassRate = 0;
        /// <summary>
        /// Scratch values overwritten for each testcase during the scans; after a scan they hold
        /// whatever the last case set.
        /// </summary>
        public static string TestCaseName = string.Empty;
        public static string Time = string.Empty;
        public static string Type = string.Empty;
        /// <summary>
        /// Path of report.xml inside the results folder; PrepareHemlBody reads this field to load
        /// the report again through ParserTestCase.
        /// </summary>
        public static string ResultsFile = string.Empty;
        /// <summary>
        /// Shared HTML buffer that PrepareHemlBody and ParserTestCase both append to; nothing
        /// clears it, so each call adds to what earlier calls wrote.
        /// </summary>
        public static StringBuilder bodystr = new StringBuilder();



        /// <summary>
        /// Filled from setup.iss by ReadMongoDbServer1FromISS; they stay empty when no matching
        /// line is found.
        /// </summary>
        public static string MongoDbServer1IP= string.Empty;
        public static string MongoDbServer1Port = string.Empty;
        public static string MongoDb1ReplicaSetName = string.Empty;
        #endregion


        #region functions
        /// <summary>
        /// Runs one report cycle: settings and local files first, then parsing, body, subject and
        /// sending. The order matters because PrepareHemlBody reads the static fields that the
        /// parsers set.
        /// </summary>
        public static void MailSending(string AttacheFolderPath)
        {
           
            string testURL = ConfigurationManager.AppSettings["TestURL"];
            
            string mongodbadd1 = ConfigurationManager.AppSettings["Mongodb1"];
            string mongodbadd2 = ConfigurationManager.AppSettings["Mongodb2"];
            string mailtitle = ConfigurationManager.AppSettings["MailTitle"];
            string JenkinsUrl = ConfigurationManager.AppSettings["JenkinsServer"];

            // Read on every run; a missing setting leaves the value null.
            SMTPuser = ConfigurationManager.AppSettings["SMTPuser"];
            SMTPpass = ConfigurationManager.AppSettings["SMTPpass"];
            SMTPHost = ConfigurationManager.AppSettings["SMTPHost"] ?? SMTPHost;


            string buildversionpath = @"c:\\build_version.txt";

            string isspath = @"c:\\Install\\IE\\setup.iss";
            // File.ReadAllLines throws when a file is absent, so a missing build_version.txt or
            // setup.iss ends the run here, before any mail is sent.
            string buildverison = Read(buildversionpath);
           
            // Sets the three MongoDbServer1 fields used in the connection strings below, so it
            // must run before they are built.
            ReadMongoDbServer1FromISS(isspath, "MongoDbServer1", "MongoDbReplicaSetName");


            // The report has to be named report.xml and sit directly in the folder passed in from
            // Main.
            ResultsFile = AttacheFolderPath + @"\report.xml";

            string sFrom = "QA_Autotest@qa-mail.example";  //sender
            string sFromer = "QA Automation"; //sender
            // Example: MailTitle "API Tests" gives "API Tests-" followed by today's short date in
            // the current culture; a Passed- or Failure- prefix is added further down.
            string sub = mailtitle + "-" + DateTime.Today.ToShortDateString(); //mail title
            bool prepareok = false;
            string sBody = string.Empty;
            string attachfilename = string.Empty;
            // Produces text such as ";name:qa;Password:******", so the password read from
            // setup.iss is masked before it reaches the mail body.
            string username = MaskPassword(ReadTextByLine(isspath, "MongoDbUsername", "MongoDbPassword"));

                // Example: server "dbhost", port "27017", the masked credentials above and replica
                // set "rs0" give "dbhost:27017;name:qa;Password:******;ReplicaSetName:rs0".
                string Mongodb1_Full_connection_string = MongoDbServer1IP + ":" + MongoDbServer1Port + username + ";ReplicaSetName:" + MongoDb1ReplicaSetName;
                // The second entry takes its host from the Mongodb2 setting but reuses server 1's
                // port and a fixed replica-set name.
                string Mongodb2_Full_connection_string = mongodbadd2 + ":" + MongoDbServer1Port + username + ";ReplicaSetName:" + "rsdraromex1";

               // Without report.xml the body is only a plain notice, nothing is passed as the
               // attachment name, and the subject gets the Failure prefix.
               if (File.Exists(ResultsFile))
                {
                    DirectoryInfo di = new DirectoryInfo(@ResultsFile);
                    //if logfile exist
                    if (di != null)
                    {
                        // ParserReport sets the totals and PassRate, and ParserTestCase_count sets
                        // FailureTestcase; both must come before PrepareHemlBody, which reads
                        // them.
                        ParserReport(ResultsFile);
                         ParserTestCase_count(ResultsFile);
                        sBody = PrepareHemlBody(ResultsFile, testURL, Mongodb1_Full_connection_string, Mongodb2_Full_connection_string, JenkinsUrl,buildverison);
                       
                        attachfilename = AttacheFolderPath;
                        prepareok = true;

                    }
                    else
                    {
                        sBody = "Automated tests are not performed, NO Test Results exist, Please double check!";                    
                    }

                }
                else
                {
                   
                    sBody = "Automated tests are not performed, NO Test Results exist, Please double check!";
                    
                }

            // Passed requires both a prepared report and a pass rate of exactly 100; a lower rate
            // or a missing report gives Failure.
            if (prepareok)
            {
                if (PassRate < 100)
                {
                    sub = "Failure-" + sub;
                }
                else
                {
                    sub = "Passed-" + sub;
                }

            }
            else
            {
                 
                    sub = "Failure-" + sub;
                
            }
              
            // A mail that could not be sent gives a nonzero exit code, so the build sees it.
            if (!sendmail(sFrom, sFromer, sub, sBody, attachfilename, SMTPHost, SMTPPort, SMTPuser, SMTPpass))
            {
                Environment.ExitCode = 1;
            }

        }
        
        /// <summary>
        /// Returns true only when the SMTP send succeeds; any exception is written to the error
        /// output and gives false. The message and the client are disposed in every case.
        /// </summary>
        public static bool sendmail(string sfrom, string sfromer, string sSubject, string sBody, string AttacheFolderPath, string sSMTPHost, int sSMTPPort, string sSMTPuser, string sSMTPpass) //send mail
        {
            
            // Attachments are searched for only among files directly in the root of the C: drive;
            // subfolders are not scanned.
            string FilePath = @"C:\\";
            string strTo=ConfigurationManager.AppSettings["MailToAddressList"];
            string strCC = ConfigurationManager.AppSettings["MailCCAddressList"];
            string reportZipStr = ConfigurationManager.AppSettings["TestResult"];

            System.Net.Mail.MailMessage oMail = new System.Net.Mail.MailMessage();//set mail
            System.Net.Mail.MailAddress Maddress = new System.Net.Mail.MailAddress(sfrom, sfromer);//set sender and sender address
            oMail.From = Maddress;
            // Both lists are split on semicolons into one MailAddress each; an empty entry, such
            // as one left by a trailing semicolon, makes the MailAddress constructor throw.
            string[] MailToAdressList = strTo.Split(';');
            foreach (string mailtooadress in MailToAdressList)
            {
                oMail.To.Add(new System.Net.Mail.MailAddress(mailtooadress));
            }

            string[] MailListCC = strCC.Split(';');
            foreach (string mailtoocc in MailListCC)
            {
                oMail.CC.Add(new System.Net.Mail.MailAddress(mailtoocc)); //set receiptor
            }

            if (FilePath != "") //add attache to mail
            {
                string[] FilePathArray = Directory.GetFiles(FilePath);
                foreach (string path in FilePathArray)
                {
                    FileInfo file = new FileInfo(path);
                    // The match is ordinal and case-sensitive. Example: with TestResult set to
                    // "Results", C:\Results_run.zip is attached while C:\Results.txt and
                    // C:\results_run.zip are not.
                    if (file.FullName.Contains(reportZipStr)&& file.FullName.EndsWith(".zip"))
                    {
                        oMail.Attachments.Add(new System.Net.Mail.Attachment(path));
                    }
                    
                } 
                
            }
            oMail.Subject = sSubject;  //  subject
            oMail.Body = sBody; // body info
            oMail.IsBodyHtml = true; //is html 
            oMail.BodyEncoding = System.Text.Encoding.GetEncoding("GB2312");//BodyEncoding
            System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();  //set smtp

            client.Host = sSMTPHost;//set SMTP server             
            client.Port = sSMTPPort;//set server port     
            client.Credentials = new System.Net.NetworkCredential(sSMTPuser, sSMTPpass); // username and password
            client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network; //Send Mail 
            client.EnableSsl = true;  //SSL

            try
            {
                client.Send(oMail);            
                return true;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return false;
            }
            finally
            {
                oMail.Dispose();
                client.Dispose();
               
            }
        }


        /// <summary>
        /// Appends the HTML report to the shared bodystr and returns the builder's whole content: a
        /// status line from PassRate, then the failure table when FailureTestcase is above zero,
        /// then a summary table of label and value rows. Values come from the parameters and from
        /// the static fields set by ParserReport, and they are concatenated into the markup as they
        /// stand.
        /// </summary>
        public static string PrepareHemlBody(string reportXML, string testURL, string mongodbadd1,string mongodbadd2, String JenkinsUrl,string buildverison)
        {
            String ComputerName = System.Environment.GetEnvironmentVariable("ComputerName");
           
            // Only exactly 100 gives Pass; anything lower, such as 99 from truncated division,
            // gives Failure.
            if (PassRate == 100)
            {
                bodystr.AppendLine("<p style=" + "\"font-family: Calibri; color: #088888;" + "font-weight: bold; font-size: large" + "\"" + ">Build Status: Pass</p>");
            }
            else
            {
                bodystr.AppendLine("<p style=" + "\"font-family: Calibri;color: #FF0000 ; font-weight: bold; font-size: large" + "\"" + ">Build Status: Failure</p>");
            }

            if (FailureTestcase > 0)
            {
                bodystr.AppendLine("<p style=" + "\"font-family: Calibri;color: #FF0000 ; font-weight: bold; font-size: large" + "\"" + ">Failure TestCase:</p>");
                bodystr.AppendLine("<table style=" + "\"background-color: #B2DFEE; " + "font-family: Calibri; border: 1px solid #000000" + "\"" + ">");
                // Writes one row per failed testcase straight into bodystr, so it has to run
                // between the opening and closing table tags here.
                ParserTestCase(ResultsFile);
                bodystr.AppendLine("</table>");
            }

            var formattedDt = DateTime.Now.ToShortDateString();
            bodystr.AppendLine("<p style=" + "\"font-family: Calibri; font-weight: bold; font-size: large" + "\"" +">Test Summary:</p>");
            bodystr.AppendLine("<table style=" + "\"background-color: #B2DFEE; " + "font-family: Calibri; border: 1px solid #000000" + "\"" + ">");
            // Each block below adds one row that pairs a label cell with a value cell.
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">NG71 Build URL</td>");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + testURL + "</td>");
            bodystr.AppendLine("</tr>");

            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Install Info:</td>");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + buildverison + "</td>");
            bodystr.AppendLine("</tr>");

            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Mongodb1:</td>");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + mongodbadd1 + "</td>");
            bodystr.AppendLine("</tr>");


            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Mongodb2:</td>");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + mongodbadd2 + "</td>");
            bodystr.AppendLine("</tr>");

            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Test Suite Name:</td>");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + TestSuiteName + "</td>");
            bodystr.AppendLine("</tr>");



            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Jenkins Job URL:</td>");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + JenkinsUrl + "</td>");
            bodystr.AppendLine("</tr>");



          
            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Total Test Cases:</td>");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + TotalTest + "</td>");
            bodystr.AppendLine("</tr>");

            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Passed Test Cases:</td>");
            // PassTest is tests minus errors minus failures; for example, 10 tests with 1 error
            // and 2 failures shows 7.
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + PassTest + "</td>");
            bodystr.AppendLine("</tr>");

            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Passed Rate:</td>");
            // PassRate is a whole number shown with a percent sign, for example 70%.
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + PassRate + "%</td>");
            bodystr.AppendLine("</tr>");

            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Error Test Cases:</td>");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + ErrorTest + "</td>");
            bodystr.AppendLine("</tr>");

            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Failure Test Cases:</td>");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + FailureTest + "</td>");
            bodystr.AppendLine("</tr>");

            bodystr.AppendLine("</tr>");
            bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">Total Excute Times:</td>");
            // ExcuteTime is the suite's time attribute exactly as written in the report, followed
            // by an (S) label.
            bodystr.AppendLine("<td " + " style=" + "\"color: #000000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + ExcuteTime + " (S) </td>");
            bodystr.AppendLine("</tr>");

            bodystr.AppendLine("</table>");

            return bodystr.ToString();
        }

        /// <summary>
        /// Loads the report and reads only the first testsuite under a testsuites root element. The
        /// XPath is evaluated from the document node, so a report whose root is a bare testsuite
        /// matches nothing and the totals keep their earlier values.
        /// </summary>
        public static void ParserReport(string ResultsFile)
        {
           

            XmlDocument doc = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities referenced by
            // the report.
            doc.XmlResolver = null;
            doc.Load(ResultsFile);

            XmlNodeList nodes = doc.SelectNodes("testsuites/testsuite");
            XmlNode node = null;
            if (nodes.Count > 0)
            {
                node = nodes[0];
                TestSuiteName = node.Attributes["name"].Value;
                
                // A missing attribute makes the indexer return null and throws here, and a
                // non-integer count throws in Convert.ToInt32 below.
                TotalTest = node.Attributes["tests"].Value;
                ExcuteTime = node.Attributes["time"].Value;
                ErrorTest = node.Attributes["errors"].Value;
                FailureTest = node.Attributes["failures"].Value;


                // Example: tests=10, errors=1, failures=2 gives PassTest 7.
                PassTest = Convert.ToInt32(TotalTest) - Convert.ToInt32(ErrorTest) - Convert.ToInt32(FailureTest);
                // Integer division truncates, so 7 of 10 gives 70 and 199 of 200 gives 99. When
                // tests is 0, PassRate is 0, so the mail is marked Failure.
                PassRate = Convert.ToInt32(TotalTest) == 0 ? 0 : (PassTest * 100) / (Convert.ToInt32(TotalTest));

                Console.WriteLine(FailureTest);
            }
        }
        /// <summary>
        /// Scans every testcase in every testsuite. For each case with at least one failure child,
        /// it appends a red row holding the case name and failure type to bodystr and increments
        /// FailureTestcase. It relies on PrepareHemlBody having opened the table it writes into.
        /// </summary>
        public static void ParserTestCase(string ResultsFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(ResultsFile);

            XmlNodeList nodes = doc.SelectNodes("testsuites/testsuite/testcase");
            Console.WriteLine(nodes.Count);


            foreach (XmlNode node in nodes)
            {
                TestCaseName = node.Attributes["name"].Value;
                Time = node.Attributes["time"].Value;


                XmlNodeList nodes_fail = node.SelectNodes("failure");

                if (nodes_fail.Count > 0)
                {
                    // When a case has several failure elements, only the last one's type attribute
                    // ends up in the row.
                    foreach (XmlNode node1 in nodes_fail)
                    {
                        Type = node1.Attributes["type"].Value;
                    }

                    bodystr.AppendLine("<tr style=" + "\"font-weight: bold\"" + ">");
                    bodystr.AppendLine("<td " + " style=" + "\"color: #FF0000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + TestCaseName + "</td>");
                    bodystr.AppendLine("<td " + " style=" + "\"color: #FF0000; border:solid 1px #B0C4DE; padding: 1px;" + "\"" + ">" + Type + "</td>");
                    
                    bodystr.AppendLine("</tr>");
                    FailureTestcase++;
                }
            }
        }

        /// <summary>
        /// Runs the same scan as ParserTestCase but writes no HTML, so FailureTestcase is known
        /// before PrepareHemlBody decides whether to open the failure table.
        /// </summary>
        public static void ParserTestCase_count(string ResultsFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(ResultsFile);

            XmlNodeList nodes = doc.SelectNodes("testsuites/testsuite/testcase");
            Console.WriteLine(nodes.Count);


            foreach (XmlNode node in nodes)
            {
                TestCaseName = node.Attributes["name"].Value;
                Time = node.Attributes["time"].Value;


                XmlNodeList nodes_fail = node.SelectNodes("failure");

                if (nodes_fail.Count > 0)
                {
                    foreach (XmlNode node1 in nodes_fail)
                    {
                        Type = node1.Attributes["type"].Value;
                    }
                    FailureTestcase++;
                }
            }
        }

        /// <summary>
        /// Joins the file's lines for HTML, adding a line-break tag after each one; for example,
        /// lines "1.0" and "build 7" give "1.0&lt;br /&gt;build 7&lt;br /&gt;". An empty file
        /// returns null.
        /// </summary>
        public static string Read(string path)
        {

            string result = null;
            string[] tsLines = File.ReadAllLines(path);
            if (tsLines.Count() > 0)
            {

                for (int i = 0; i < tsLines.Count(); i++)
                {
                    result += tsLines[i]+ "<br />"; ;
                }


            }


            return result;

        }

        /// <summary>
        /// Uses the first line that contains ServerKey anywhere, removes "ServerKey=" and splits
        /// the rest at ':'. For example, "MongoDbServer1=dbhost:27017" gives host dbhost and port
        /// 27017.
        /// </summary>
        public static void ReadMongoDbServer1FromISS(string path, string ServerKey, string ReplicaSetNameKey)
        {
            string[] tsLines = File.ReadAllLines(path);
            if (tsLines.Count() > 0)
            {
                for (int i = 0; i < tsLines.Count(); i++)
                {
                    if (tsLines[i].Contains(ServerKey))
                    {
                        MongoDbServer1IP = tsLines[i].Replace(ServerKey + "=", "").Split(':')[0];
                        // A value with no ':' makes index 1 throw; when there are more colons,
                        // only the first two parts are kept.
                        MongoDbServer1Port = tsLines[i].Replace(ServerKey + "=", "").Split(':')[1];
                        break;
                    }
                }
                // The replica-set name is searched in a separate pass, so line order in the file
                // does not matter; the first matching line is used.
                for (int i = 0; i < tsLines.Count(); i++)
                {
                    if (tsLines[i].Contains(ReplicaSetNameKey))
                    {
                        MongoDb1ReplicaSetName = tsLines[i].Replace(ReplicaSetNameKey + "=", ""); 
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Keeps everything up to the first ";Password:" marker and replaces the rest, so
        /// ";name:qa;Password:abc" becomes ";name:qa;Password:******". Null is returned as null,
        /// and text without the marker comes back unchanged.
        /// </summary>
        private static string MaskPassword(string credentials)
        {
            if (credentials == null)
            {
                return null;
            }
            int index = credentials.IndexOf(";Password:", StringComparison.Ordinal);
            if (index < 0)
            {
                return credentials;
            }
            return credentials.Substring(0, index) + ";Password:******";
        }

        /// <summary>
        /// Builds ";name:&lt;value&gt;;Password:&lt;value&gt;" from the first lines that contain
        /// NameKey and PsdKey. It returns null for an empty file or when neither key is found; if
        /// only the password line exists, the null prefix concatenates as empty and the result
        /// starts with ";Password:".
        /// </summary>
        public static string ReadTextByLine(string path, string NameKey, string  PsdKey)
        {
            
            string result = null;
            string[] tsLines = File.ReadAllLines(path);
            if (tsLines.Count() > 0)
            {


                for (int i = 0; i < tsLines.Count(); i++)
                {
                    if (tsLines[i].Contains(NameKey))
                    {
                        result = ";name:" + tsLines[i].Replace(NameKey + "=", "");
                        break;
                    }
                }

                for (int i = 0; i < tsLines.Count(); i++)
                {
                    if (tsLines[i].Contains(PsdKey))
                    {
                        result = result + ";Password:" + tsLines[i].Replace(PsdKey + "=", "");
                        break;
                    }
                    
                }
            }
            return result;

        }



        #endregion
    }
}
