/*
 * Sends a plain-text email over SMTP with SSL and reports success as a boolean instead of
 * throwing. The server, sender, recipient, username and password are all stored encrypted in the
 * application settings and decrypted with the settings' Guid value as the key. The two-argument
 * overload supplies the configured server and addresses. The full overload decrypts them, cleans
 * up the subject, sends, and traces any failure.
 */
using System;
using System.Linq;
using System.Net.Mail;

namespace Zenvatec
{
    public static partial class Program
    {
        /// <summary>
        /// mailServer, mailFrom and mailTo must be the encrypted forms, because they are decrypted
        /// here before use.
        /// </summary>
        private static bool SendEmail(string mailServer, string mailFrom, string mailTo, string subject, string message)
        {
            string mailserver = Utility.Encryption64.Decrypt(mailServer, Properties.Settings.Default.Guid);
            string mailfrom = Utility.Encryption64.Decrypt(mailFrom, Properties.Settings.Default.Guid);
            string mailto = Utility.Encryption64.Decrypt(mailTo, Properties.Settings.Default.Guid);
            string mailusername = Utility.Encryption64.Decrypt(Properties.Settings.Default.SmtpEmailUsername, Properties.Settings.Default.Guid);
            string mailpassword = Utility.Encryption64.Decrypt(Properties.Settings.Default.SmtpEmailPassword, Properties.Settings.Default.Guid);
            bool sent = false;

            // The decryption calls above run before this try, so failures there reach the caller
            // instead of producing a false result.
            try {
                if (string.IsNullOrEmpty(subject)) subject = "TapWatch3 Error";
                // The subject is cut to its first 128 characters, line breaks become spaces, and
                // the regex then removes every character outside the printable ASCII range from
                // space to tilde; for example "Disk\r\nfull\t!" becomes "Disk full!".
                MailMessage mailmessage = new MailMessage(mailfrom, mailto, System.Text.RegularExpressions.Regex.Replace(subject.Substring(0, Math.Min(subject.Length, 128)).Replace(Environment.NewLine, " "), @"[^ -~]", string.Empty), message);
                SmtpClient smtpclient = new SmtpClient(mailserver) { EnableSsl = true, Port = Properties.Settings.Default.SmtpEmailPort, Credentials = new System.Net.NetworkCredential(mailusername, mailpassword), Timeout = Properties.Settings.Default.SmtpEmailTimeout };

                smtpclient.Send( mailmessage );
                sent = true;
            }
            catch (Exception ex) {
                // Any failure while building or sending the message, such as a bad address, a
                // refused connection, an authentication error or the configured timeout, is only
                // traced, and the method returns false.
                Utility.TraceInformation("Program.SendEmail:" + ex.Message);
            }

            return sent;
        }

        /// <summary>
        /// Uses the encrypted SMTP server, sender and recipient values from the settings, which the
        /// other overload decrypts.
        /// </summary>
        private static bool SendEmail(string subject, string message)
        {
            return SendEmail(Properties.Settings.Default.SmtpServer, Properties.Settings.Default.SmtpEmailFrom, Properties.Settings.Default.SmtpEmailTo, subject, message);
        }
    }
}
