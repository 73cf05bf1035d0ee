/*
 * Read-only typed view over a BasicStatusInfo, where each property casts the entry stored under
 * one fixed key, so a value stored with another type makes that property throw
 * InvalidCastException.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Simulators {
    // All params set by the simulator.
    public sealed class GatewayEventInfo : BasicStatusInfo {
        public string Type { get { return (string)this["type"]; } }    // tx/rx
        public string Result { get { return (string)this["result"]; } } // received/parsed/complete/sent/filtered/etc
        /// <summary>
        /// Nullable casts, so these entries may hold null.
        /// </summary>
        public bool? Success { get { return (bool?)this["success"]; } } 
        public uint? UniqueId { get { return (uint?)this["uid"]; } }
        public Message Message { get { return (Message)this["message"]; } }
        public string Notes { get { return (string)this["notes"]; } }
    }
}
