namespace Zenvatec.Logging.Formatters
{
    /// <summary>
    /// Formats a log entry as text.
    /// </summary>
    public interface ILogFormatter
    {
        string Format(LogEntry log);
    }
}
