/*
 * A process-wide log gate: Write hands an entry to WriteLogEntry subscribers only when every
 * filter in Filters accepts it.
 */
using System;
using System.Collections.Generic;

namespace Zenvatec.Logging
{
    public static class Logger
    {
        static Logger()
        {
            Filters = new EntityCollection<LogFilter>();
            // The lambda reads the setting on each Write, so changing IsLoggingEnabled takes
            // effect without rebuilding Filters.
            Filters.Add(new LogFilter(log => Zenvatec.Properties.Settings.Default.IsLoggingEnabled));
        }

        public static ICollection<Zenvatec.Logging.LogFilter> Filters { get; private set; }

        public static void AddListener(Zenvatec.Logging.IListener listener)
        {
            listener.Initialize();
        }

        public static void Write(LogEntry logEntry)
        {
            // Filters are skipped entirely when nobody subscribes.
            if (WriteLogEntry != null && ShouldLog(logEntry))
            {
                // The event is raised with a null sender because Logger is static.
                WriteLogEntry(null, new WriteLogEntryEventArgs(logEntry));
            }
        }

        public static event EventHandler<WriteLogEntryEventArgs> WriteLogEntry;

        private static bool ShouldLog(LogEntry logEntry)
        {
            foreach (var filter in Filters)
            {
                if (!filter.Filter(logEntry))
                { 
                    return false;
                }
            }
            return true;
        }
    }
}
