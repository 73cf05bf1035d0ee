namespace Zenvatec.Logging.Listeners
{
    /// <summary>
    /// Defines an object that will attach to the event log and write entries to the event log
    /// </summary>
    public class EventLogListener : IListener
    {
        /// <summary>
        /// Attaches to the event log
        /// </summary>
        public void Initialize()
        {
            // Each call to Initialize subscribes again. Calling it twice makes the handler run
            // twice for every entry.
            Logger.WriteLogEntry += Logger_WriteLogEntry;
        }

        /// <summary>
        /// Handles the write log event for the event log
        /// </summary>
        /// <param name="sender">Sender of the write log event</param>
        /// <param name="e">The log entry item to write to the listener</param>
        private void Logger_WriteLogEntry(object sender, WriteLogEntryEventArgs e)
        {
        }
    }
}
