namespace Zenvatec.EchoStream.Framework.Simulators {
    /// <summary>
    /// Fixed settings exposed as instance properties. Only the ack and nak replies can differ,
    /// through the protected fields below.
    /// </summary>
    internal class GatewayDefaults {
        public int GatewaySleep { get { return 1; } }  // Thread sleep in milliseconds.
        public int GatewayByteTimeout { get { return 50; } }  // Number of milliseconds to wait after the last received byte before considering the message incomplete.
        public int GatewayMessageLengthMinimum { get { return 2; } }    // Minimum number of bytes allowed for a valid message.
        public int GatewayMessageLengthMaximum { get { return 255; } }  // Maximum number of bytes allowed for a valid message.
        public int GatewayReceivedMessageBufferLimit { get { return 42; } } // Maximum number of internal messages to retain during processing.
        public string GatewayAck { get { return gatewayAck; } }     // What to send when receiving a valid message.
        public string GatewayNotAck { get { return gatewayNotAck; } }   // What to send when receiving an invalid message.
        public string GatewaySystemLog { get { return "Application"; } }    // Which log to use.

        /// <summary>
        /// These are protected fields rather than literals, so a derived class can set its own
        /// replies.
        /// </summary>
        protected string gatewayAck = "gw-ack";
        protected string gatewayNotAck = "gw-nak";
    }
}
