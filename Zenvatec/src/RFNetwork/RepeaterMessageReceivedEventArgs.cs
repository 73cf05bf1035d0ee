/*
 * Carries the source of a received message and its event details, built from either a repeater or
 * a gateway. Each constructor fills only its own pair of properties and leaves the other pair
 * null, so handlers test which source is set. All setters are private, so values are fixed at
 * construction.
 */
using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Networks.Infrastructures;
using System;

namespace Zenvatec.RFNetwork {
    public class RepeaterMessageReceivedEventArgs : EventArgs {
        private RepeaterEventInfo _repeaterEventInfo;
        private Repeater _repeater;
        private GatewayEventInfo _gatewayEventInfo;
        private Gateway _gateway;

        /// <summary>
        /// Repeater path: Gateway and GatewayEventInfo stay null.
        /// </summary>
        public RepeaterMessageReceivedEventArgs(Repeater repeater, RepeaterEventInfo e) {
            Repeater = repeater;
            RepeaterEventInfo = e;
        }

        /// <summary>
        /// Gateway path: Repeater and RepeaterEventInfo stay null.
        /// </summary>
        public RepeaterMessageReceivedEventArgs(Gateway gateway, GatewayEventInfo e) {
            Gateway = gateway;
            GatewayEventInfo = e;
        }

        public RepeaterEventInfo RepeaterEventInfo {
            get { return _repeaterEventInfo; }
            private set { _repeaterEventInfo = value; }
        }

        public Repeater Repeater {
            get { return _repeater; }
            private set { _repeater = value; }
        }

        public GatewayEventInfo GatewayEventInfo {
            get { return _gatewayEventInfo; }
            private set { _gatewayEventInfo = value; }
        }

        public Gateway Gateway {
            get { return _gateway; }
            private set { _gateway = value; }
        }
    }
}
