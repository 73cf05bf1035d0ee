/*
 * Event data that carries one LogEntry to WriteLogEntry subscribers.
 */
using System;

namespace Zenvatec.Logging
{
    public class WriteLogEntryEventArgs : EventArgs
    {
        public WriteLogEntryEventArgs(LogEntry logEntry)
        {
            this.LogEntry = logEntry;
        }

        public LogEntry LogEntry { get; private set; }
    }
}
