namespace Zenvatec.RFNetwork {
	/// <summary>Event args for requesting a control object to provide its latest input value.</summary>
	public class InputRequestedEventArgs : System.EventArgs {
		private object _value;

		/// <summary>Constructor specifying the input value that is being requested (latest value).
		/// Value of null means to use the control's own default value such as a particular address.</summary>
		public InputRequestedEventArgs( object value ) {
			Value = value;
		}

		/// <summary>The input value that is being requested (latest value). Value of null means to use
		/// the control's own default value, such as the default network ID.</summary>
		public object Value {
			get { return _value; }
			// The setter is public, so the receiving control can write its latest input back. A
			// null value is stored unchanged.
			set { _value = value; }
		}
	} // InputRequestedEventArgs
} // Zenvatec.RFNetwork
