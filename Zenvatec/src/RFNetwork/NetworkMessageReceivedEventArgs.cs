/*
 * Wraps the message taken from a gateway event as standard event arguments, so handlers read it
 * through a property that is fixed at construction.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Networks;
using System;

namespace Zenvatec.RFNetwork {
    public class NetworkMessageReceivedEventArgs : EventArgs {
        private Message _message;

        public NetworkMessageReceivedEventArgs(GatewayEventInfo e) {
            Message = e.Message;
        }
        /// <summary>
        /// Private, so any instance must be built from a gateway event.
        /// </summary>
        private NetworkMessageReceivedEventArgs() { }

        public Message Message {
            get { return _message; }
            private set { _message = value; }
        }
    }
}
