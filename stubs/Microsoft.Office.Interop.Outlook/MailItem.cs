// Stand-in for Outlook's MailItem (Microsoft.Office.Interop.Outlook): a mail message whose Display()
// puts it, as a plain RFC 822 message (.eml), into an outbox folder instead of an Outlook window. The
// folder is the exe's appSettings key Outlook.Outbox, by default "Outlook Outbox" under the user's
// documents; it is made when missing.
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>A mail message.</summary>
    public interface MailItem
    {
        /// <summary>The addresses of the recipients, separated by semicolons.</summary>
        string To { get; set; }

        string Subject { get; set; }

        /// <summary>The plain-text body.</summary>
        string Body { get; set; }

        /// <summary>
        /// Shows the message for the user to review and send: here it is written to the outbox folder
        /// as an unsent .eml file (modal or not, the call returns once the file is written).
        /// </summary>
        void Display(bool Modal);
    }

    internal class OutboxMailItem : MailItem
    {
        internal const string OutboxSetting = "Outlook.Outbox";

        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        /// <summary>The .eml file that the last Display wrote.</summary>
        internal string FileName { get; private set; }

        public void Display(bool Modal)
        {
            string folder = OutboxFolder;
            Directory.CreateDirectory(folder);
            FileName = Path.Combine(folder, string.Format(CultureInfo.InvariantCulture, "{0:yyyyMMdd-HHmmss}-{1}.eml",
                DateTime.Now, Guid.NewGuid().ToString("N").Substring(0, 8)));
            File.WriteAllText(FileName, ToRfc822(DateTime.UtcNow), new UTF8Encoding(false));
        }

        /// <summary>The folder that the exe's settings name, or the default under the user's documents.</summary>
        internal static string OutboxFolder
        {
            get
            {
                string folder = ConfigurationManager.AppSettings[OutboxSetting];
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Outlook Outbox")
                    : Environment.ExpandEnvironmentVariables(folder);
            }
        }

        /// <summary>
        /// The headers (To, Subject, Date, and the plain UTF-8 text body's MIME headers; X-Unsent marks
        /// a draft for mail programs), an empty line and the body, all lines ending in CRLF.
        /// </summary>
        internal string ToRfc822(DateTime utcDate)
        {
            var message = new StringBuilder();
            // Outlook separates recipients with semicolons, RFC 822 with commas.
            string to = string.Join(", ", (To ?? string.Empty).Split(';').Select(a => a.Trim()).Where(a => a.Length > 0));
            message.Append("To: ").Append(HeaderValue(to)).Append("\r\n");
            message.Append("Subject: ").Append(HeaderValue(Subject)).Append("\r\n");
            message.Append("Date: ").Append(utcDate.ToString("ddd, dd MMM yyyy HH:mm:ss '+0000'", CultureInfo.InvariantCulture)).Append("\r\n");
            message.Append("MIME-Version: 1.0\r\n");
            message.Append("Content-Type: text/plain; charset=utf-8\r\n");
            message.Append("Content-Transfer-Encoding: 8bit\r\n");
            message.Append("X-Unsent: 1\r\n");
            message.Append("\r\n");
            string body = (Body ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n');
            message.Append(body.Replace("\n", "\r\n"));
            if (body.Length > 0 && !body.EndsWith("\n"))
                message.Append("\r\n");
            return message.ToString();
        }

        /// <summary>
        /// One line (line breaks become spaces); text beyond ASCII as an RFC 2047 encoded word.
        /// </summary>
        private static string HeaderValue(string value)
        {
            string line = (value ?? string.Empty).Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
            if (line.All(c => c < 128))
                return line;
            return "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(line)) + "?=";
        }
    }
}
