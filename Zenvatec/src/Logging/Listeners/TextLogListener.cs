using System.IO;
using System.Text;
using Zenvatec.Properties;

namespace Zenvatec.Logging.Listeners
{
    /// <summary>
    /// Defines an object that will attach to a log file and write entries to the log file
    /// </summary>
    public class TextLogListener : IListener
    {
        /// <summary>
        /// Attaches to the log file
        /// </summary>
        public void Initialize()
        {
            Logger.WriteLogEntry += Logger_WriteLogEntry;
        }

        /// <summary>
        /// Writes the log entry item to the log file
        /// </summary>
        /// <param name="sender">Sender of the write log event</param>
        /// <param name="e">The log entry item to write to the log file</param>
        private void Logger_WriteLogEntry(object sender, WriteLogEntryEventArgs e)
        {
            // The file is opened, appended to and closed for each entry. No newline is added, so
            // how entries are separated depends on LogEntry.ToString. A relative file name
            // resolves against the current directory.
            File.AppendAllText(Resources.LogFileName, e.LogEntry.ToString(), Encoding.UTF8);
        }
    }
}
