/*
 * Declares gateway callback delegates and the GatewayNames constants for thread task names, system
 * event names, public event names and event field keys. GatewayEvent handlers receive the gateway
 * plus an info object, while GatewayExceptionEvent handlers receive the exception instead.
 */
using System;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
	internal delegate void ConfigTask(Strings modifiedFields);

	public delegate void GatewayEvent(Gateway gateway, GatewayEventInfo evt);
	public delegate void GatewayExceptionEvent(Gateway gateway, Exception exc);

	public static class GatewayNames
	{
		internal static class ThreadTasks
		{
			public const string Receiver = "receive";
			public const string Transmitter = "transmit";
			public const string State = "state";
			public const string Events = "events";
		}

		internal static class SystemEvents
		{
			public const string Parser = "parser";
			/// <summary>
			/// Dropped and NotAck exist here but not in the Simulators copy of SystemEvents.
			/// </summary>
			public const string Dropped = "dropped";
            public const string Abort = "abort";
			public const string NotAck = "nak";
		}

		public static class Events
		{
			public const string MessageReceived = "msg-rcvd";
			public const string MessageSent = "msg-sent";
		}

		public static class EventFields
		{
			public const string Type = "type";
			public const string Success = "success";
			public const string UniqueId = "uid";
			public const string Result = "result";
			public const string Message = "message";
			public const string Notes = "notes";
		}
	}
}
