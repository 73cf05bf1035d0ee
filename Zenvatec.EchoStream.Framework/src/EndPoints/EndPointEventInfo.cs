/*
 * Gives read-only typed access to the keys of an endpoint event record; the nullable properties
 * return null when their key is absent.
 */
using System;

using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
    public class EndPointEventInfo : BasicStatusInfo
    {
        public EndPointEventInfo() : base() { }

        public string Type { get { return (string)this["type"]; } }
        public bool? Success { get { return (bool?)this["success"]; } }
        public string Field { get { return (string)this["field"]; } }
        public uint? UniqueId { get { return (uint?)this["uid"]; } }
        public EndPointStatus Status { get { return (EndPointStatus)this["status"]; } }
        public string Notes { get { return (string)this["notes"]; } }
    }
    public sealed class AnalogEventInfo : EndPointEventInfo
    {
        public AnalogEventInfo() : base() { }
        /// <summary>
        /// Hides the base Status over the same "status" key, so the stored value must be an
        /// AnalogStatus or the cast throws.
        /// </summary>
        public new AnalogStatus Status { get { return (AnalogStatus)this["status"]; } }
        public AnalogOptions Options { get { return (AnalogOptions)this["options"]; } }
    }
}
