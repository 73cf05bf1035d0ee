using System;
using System.Text;

namespace Zenvatec.Logging.Formatters
{
    /// <summary>
    /// Replaces each token of a template that starts with this function's delimiter, such as
    /// "{property(" or "{keyvalue(", and ends with ")}", by the token's formatted value.
    /// </summary>
    public abstract class TokenFunction
    {
        private const string EndDelimiter = ")}";
        private readonly string startDelimiter;

        protected TokenFunction(string tokenStartDelimiter)
        {
            this.startDelimiter = tokenStartDelimiter;
        }

        /// <summary>
        /// The template with every token of this function formatted for the log entry. For example
        /// "At {property(Message)}" with a ReflectedPropertyToken gives "At " and the entry's message.
        /// </summary>
        public string Format(string template, LogEntry log)
        {
            StringBuilder result = new StringBuilder();
            int position = 0;
            int start;
            while ((start = template.IndexOf(this.startDelimiter, position, StringComparison.Ordinal)) >= 0)
            {
                int end = template.IndexOf(EndDelimiter, start + this.startDelimiter.Length, StringComparison.Ordinal);
                if (end < 0)
                {
                    break;
                }
                result.Append(template, position, start - position);
                result.Append(FormatToken(template.Substring(start + this.startDelimiter.Length, end - start - this.startDelimiter.Length), log));
                position = end + EndDelimiter.Length;
            }
            return result.Append(template, position, template.Length - position).ToString();
        }

        /// <summary>
        /// Formats one token; tokenTemplate is the text between the delimiters.
        /// </summary>
        public abstract string FormatToken(string tokenTemplate, LogEntry log);
    }
}
