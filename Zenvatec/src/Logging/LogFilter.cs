using System;

namespace Zenvatec.Logging
{
    /// <summary>
    /// Determines which entries are allowed to be logged
    /// </summary>
    public class LogFilter : FilterBase<LogEntry>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogFilter" /> class
        /// </summary>
        /// <param name="expression">Predicate that is run against the event argument for writing to the log</param>
        /// <remarks>
        /// This is an attempt to create an infastructure in which information is sent to a log if it successfully passes all of the predicates added into the log filter.
        /// The goal is to be able write the logger to report on custom events if need be; for example perhaps this context class has a faulty configuration, we can configure this context to report to the logger on faulty configuration.
        /// </remarks>
        public LogFilter(Predicate<LogEntry> expression) : base(expression)
        {
        }
    }
}
