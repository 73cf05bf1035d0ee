using System;

namespace Zenvatec
{
    /// <summary>What went wrong with the data logger: the message for the user and its exception, if any.</summary>
    public class DataLoggerClientErrorEventArgs : EventArgs
    {
        public DataLoggerClientErrorEventArgs(string message, Exception exception)
        {
            Message = message;
            Exception = exception;
        }

        public string Message { get; private set; }

        public Exception Exception { get; private set; }
    }
}
