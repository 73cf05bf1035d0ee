using System;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// Provides a method by which input is requested by the user via a dialog or similar device.
    /// </summary>
    public class InputRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// The same instance reaches every handler, so a handler can replace Value and the raiser
        /// reads the final value after the event returns.
        /// </summary>
        private object _value;

        /// <summary>
        /// Initializes a new instance of the InputRequestedEventArgs class.
        /// </summary>
        /// <param name="value">The initial value of the Value property.</param>
        public InputRequestedEventArgs(object value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the value of the input.
        /// </summary>
        public object Value
        {
            get { return this._value; }
            set { this._value = value; }
        }
    }
}
