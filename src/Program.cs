/*
 * Reads the TestResult setting, prefixes the C: drive, and passes that folder to the mailer.
 */
using System.Configuration;

namespace SendAutoAPITestResults
{
    class Program
    {


        static void Main(string[] args)
        {
            string AttacheFolderPath = ConfigurationManager.AppSettings["TestResult"];
            SendMail.MailSending( "c:\\"+ AttacheFolderPath);
        }
    }
}
