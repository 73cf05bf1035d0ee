/*
 * Declares the ProbeGatewayEvent callback and probe gateway names; the event names are internal,
 * while the event field keys are public.
 */
using System;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{ 
    public delegate void ProbeGatewayEvent(ProbeGateway gateway, ProbeGatewayEventInfo evt);

    public static class ProbeGatewayNames
    {
        /// <summary>
        /// ReadyChanged, with value "ready", is the only event.
        /// </summary>
        internal static class Events
        {
            public const string ReadyChanged = "ready";
        }

        public static class EventFields
        {
            public const string Type = "type";
            public const string Success = "success";
            public const string Result = "result";
            public const string Notes = "notes";
        }
    }
}
