using System;
using System.Reflection;
using Zenvatec.Properties;

namespace Zenvatec.Logging.Formatters
{
    /// <summary>
    /// Defines an object that can format logs based on a template
    /// </summary>
    public class ReflectedPropertyToken : TokenFunction
    {
        private const string StartDelimiter = "{property(";

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflectedPropertyToken" /> class
        /// </summary>
        public ReflectedPropertyToken() : base(StartDelimiter) 
        {
        }

        /// <summary>
        /// Formats a log entry based on predefined tokens
        /// </summary>
        /// <param name="tokenTemplate">
        /// Template that was defined in the configuration file for the type name
        /// </param>
        /// <param name="log">Log entry to format</param>
        /// <returns>Formatted log entry based on predefined tokens in the configuration file</returns>
        public override string FormatToken(string tokenTemplate, LogEntry log) 
        {
            // GetType returns the runtime type, so public properties declared on subclasses of
            // LogEntry are found too.
            Type logType = log.GetType();
            // GetProperty matches public properties only, and the name is case-sensitive.
            PropertyInfo propertyInfo = logType.GetProperty(tokenTemplate);

            if (propertyInfo != null) 
            {
                object value = propertyInfo.GetValue(log, null);
                // A property that exists but holds null formats as an empty string.
                return (value != null) ? value.ToString() : string.Empty;
            }
            else
                return string.Format(Resources.Culture, Resources.ReflectedPropertyTokenNotFound, tokenTemplate);
        }
    }
}
