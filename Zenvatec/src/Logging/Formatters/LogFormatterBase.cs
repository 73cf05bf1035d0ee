namespace Zenvatec.Logging.Formatters
{
    /// <summary>
    /// Defines the base properties and methods for all formatters for logs
    /// </summary>
    public abstract class LogFormatterBase : ILogFormatter, IFormatter<LogEntry>
    {
        /// <summary>
        /// Formats a log entry based on predefined tokens
        /// </summary>
        /// <param name="log">Log item to format</param>
        /// <returns>Formatted log entry based on predefined tokens in the configuration file</returns>
        public abstract string Format(LogEntry log);
    }
}
