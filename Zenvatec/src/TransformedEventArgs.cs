using System;

namespace Zenvatec
{
    /// <summary>
    /// Defines an object that contains data with regards to a data transformation that has
    /// completed
    /// </summary>
    public class TransformedEventArgs : EventArgs
    {
        /// <summary>
        /// Both times are stored exactly as passed in. Nothing checks that completed comes at or
        /// after started, so ElapsedTime is negative if the two are reversed.
        /// </summary>
        private DateTime completed;
        private DateTime started;
        private int totalItemsTransformed;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformedEventArgs" /> class
        /// </summary>
        /// <param name="started">Date time the transformation started</param>
        /// <param name="completed">Date time the transformation completed</param>
        /// <param name="totalItemsTransformed">Total items affected in the transform</param>
        public TransformedEventArgs(DateTime started, DateTime completed, int totalItemsTransformed) 
        {
            Started = started;
            Completed = completed;
            TotalItemsTransformed = totalItemsTransformed;
        }

        /// <summary>
        /// Gets the in a DateTime format of when the transformation completed
        /// </summary>
        public DateTime Completed
        {
            get { return completed; }
            private set { completed = value; }
        }

        /// <summary>
        /// Gets a TimeSpan that contains the difference between <see cref="Started" /> and
        /// <see cref="Completed" />
        /// </summary>
        public TimeSpan ElapsedTime 
        {
            get 
            {
                // For example, started 09:00:00 and completed 09:02:30 give 00:02:30. DateTime
                // subtraction ignores Kind, so both values should use the same Kind.
                return Completed - Started;
            }
        }

        /// <summary>
        /// Gets the in a DateTime format of when the transformation started
        /// </summary>
        public DateTime Started
        {
            get { return started; }
            private set { started = value; }
        }

        /// <summary>
        /// Gets the total number of records that were acted upon for this transformation
        /// </summary>
        public int TotalItemsTransformed
        {
            get { return totalItemsTransformed; }
            private set { totalItemsTransformed = value; }
        }
    }
}
