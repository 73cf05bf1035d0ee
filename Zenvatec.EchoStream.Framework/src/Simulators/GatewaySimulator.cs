/*
 * Repeats the task and gateway delegates and the GatewayNames constants inside the Simulators
 * namespace with the same string values, so code in Simulators resolves these names to this copy.
 * A file importing both this namespace and Networks must qualify GatewayNames or the delegates;
 * otherwise the unqualified name is ambiguous and will not compile.
 */
using System;
using System.Collections.Generic;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Simulators
{
	internal delegate void StartStopTask();
	internal delegate void UpdateTask(List<bool> isAnyWorkDone);
	internal delegate bool ThreadTask();
	internal delegate void MessageTask(Message message);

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
            /// Only Parser and Abort are defined here; Dropped and NotAck from the Networks copy
            /// are absent.
            /// </summary>
            public const string Abort = "abort";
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
