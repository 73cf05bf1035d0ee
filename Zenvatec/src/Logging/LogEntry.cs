using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenvatec.Logging
{
    /// <summary>
    /// One entry of the log: its message, when it was made, and any named values that the
    /// {keyvalue(name)} token reads.
    /// </summary>
    public class LogEntry
    {
        public LogEntry(string message)
        {
            Message = message;
            TimeStamp = DateTime.Now;
            ExtendedProperties = new Dictionary<string, object>();
        }

        public IDictionary<string, object> ExtendedProperties { get; private set; }

        public string Message { get; set; }

        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// One line of the log file: the time stamp and the message, ending with a new line.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss} {1}{2}", TimeStamp, Message, Environment.NewLine);
        }
    }
}
