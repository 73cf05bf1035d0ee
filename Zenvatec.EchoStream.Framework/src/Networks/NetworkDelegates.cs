/*
 * Declares the delegate shapes for start, stop, update, thread and message tasks, and the public
 * callback for network events.
 */
using System.Collections.Generic;
using Zenvatec.EchoStream.Framework.Support;
using Zenvatec.EchoStream.Framework.Networks.Infrastructures;

namespace Zenvatec.EchoStream.Framework.Networks
{
	internal delegate void StartStopTask();
	internal delegate void UpdateTask(List<bool> isAnyWorkDone);
	internal delegate bool ThreadTask();
	internal delegate void MessageTask(Messages.Message message);

	public delegate void NetworkEvent(Network network, NetworkEventInfo evt);
}
