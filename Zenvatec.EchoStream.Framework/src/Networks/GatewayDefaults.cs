/*
 * Holds fixed settings for talking to a gateway: timing and retry values, message length bounds,
 * acknowledgement strings and event log name, with a probe variant that adds RF timing and the
 * report names it recognises. Subclasses can change the acknowledgement strings, query responses
 * and two-way flag through the protected fields behind the read-only properties.
 * ProbeGatewayEventInfo reads a probe outcome back out of a keyed status record.
 */
using System;
using System.Collections.Generic;

using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
    internal class GatewayDefaults
    {
		public int GatewaySleep { get { return 1; } }
		public int GatewayByteTimeout { get { return 100; } }
		public int GatewayMessageLengthMinimum { get { return 2; } }
		public int GatewayMessageLengthMaximum { get { return 255; } }
		public int GatewayTimeout { get { return 700; } }
		public int GatewayCommandRetries { get { return 2; } }
		public int GatewayReceivedMessageBufferLimit { get { return 42; } }

		public string GatewayAck { get { return gatewayAck; } }
		public string GatewayNotAck { get { return gatewayNotAck; } }
		public Dictionary<string, string> QueryResponses { get { return queryResponses; } }

		/// <summary>
		/// A new list is built on every read, so a caller that adds to or removes from the result
		/// changes nothing for later callers.
		/// </summary>
		public List<string> GatewaySoftNotAcks { get { return new List<string>(new [] {"buf-full", "chk-bad", "timeout"}); } }

		public bool IsTwoWay { get { return isTwoWay; } }
		public string GatewaySystemLog { get { return "Application"; } }

        /// <summary>
        /// Protected rather than readonly, so a subclass can assign its own acknowledgement text in
        /// its constructor.
        /// </summary>
        protected string gatewayAck= "gw-ack";
        protected string gatewayNotAck= "gw-nak";
        protected Dictionary<string, string> queryResponses= new Dictionary<string, string>();
        
        protected bool isTwoWay;
    }

    internal sealed class ProbeGatewayDefaults
    :GatewayDefaults
    {
		public int RfTimeout { get { return 1250; } }
		public int ProbeRetries { get { return 2; } }

		public Strings ProbeResponses { get { return probeResponses; } }

        /// <summary>
        /// Filled once in the constructor below; the property hands out this same instance, so
        /// changes made by callers persist.
        /// </summary>
        private Strings probeResponses= new Strings();

        public ProbeGatewayDefaults()
        {
            probeResponses.AddRange(new [] {"mux-rpt", "fa403-sup", "ex4000-rpt", "ex6540-rpt"});
        }
    }

	/// <summary>
	/// Each property casts the stored value for its key; a value stored under another type makes
	/// the explicit cast throw InvalidCastException.
	/// </summary>
	public sealed class ProbeGatewayEventInfo
	:BasicStatusInfo
	{
		public string Type { get { return (string)this["type"]; } }
		public bool? Success { get { return (bool?)this["success"]; } }
		public string Result { get { return (string)this["result"]; } }
		public string Notes { get { return (string)this["notes"]; } }
	}
}
