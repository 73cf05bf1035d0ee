namespace Zenvatec.Logging.Formatters
{
    /// <summary>
    /// Defines an object that can format logs based on a template
    /// </summary>
    public class KeyValueToken : TokenFunction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValueToken" /> class
        /// </summary>
        public KeyValueToken() : base("{keyvalue(") 
        {
        }

        /// <summary>
        /// Formats a log entry based on predefined tokens
        /// </summary>
        /// <param name="tokenTemplate">Template that was defined in the configuration file for key/values</param>
        /// <param name="log">Log entry to format</param>
        /// <returns>Formatted log entry based on predefined tokens in the configuration file</returns>
        public override string FormatToken(string tokenTemplate, LogEntry log) 
        {
            string returnValue = string.Empty;

            object value;

            // The template text is used as the key exactly as given. A missing key leaves the
            // result empty rather than causing an error.
            if (log.ExtendedProperties.TryGetValue(tokenTemplate, out value) && value != null)
                returnValue = value.ToString();

            return returnValue;
        }
    }
}
