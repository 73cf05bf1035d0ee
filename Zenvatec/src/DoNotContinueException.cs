using System;

namespace Zenvatec
{
	/// <summary>
	/// Represents an exception that is to be ignored by the catch statement.
	/// </summary>
	public class DoNotContinueException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the DoNotContinueException class.
		/// </summary>
        public DoNotContinueException()
            : base( string.Empty )
        {
        }

        /// <summary>
        /// Initializes a new instance of the DoNotContinueException class with a message.
        /// </summary>
        public DoNotContinueException( string message )
            : base( message )
        {
        }
    }
}
