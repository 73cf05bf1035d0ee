using System;

namespace Zenvatec
{
    /// <summary>
    /// Defines an object that contains data with regards to a data transformation that is in
    /// progress
    /// </summary>
    public class TransformingEventArgs : EventArgs
    {
        private DateTime started;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformingEventArgs" /> class
        /// </summary>
        /// <param name="started">Date time the transformation started</param>
        public TransformingEventArgs(DateTime started)
        {
            // Only the start time is known while the transformation runs. The completed time and
            // item count come later, in TransformedEventArgs.
            Started = started;
        }

        /// <summary>
        /// Gets the date time that the transformation started
        /// </summary>
        public DateTime Started
        {
            get { return started; }
            private set { started = value; }
        }
    }
}
