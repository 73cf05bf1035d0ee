/*
 * Declares RepeaterEvent, the callback shape that receives a Repeater and its RepeaterEventInfo.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Simulators;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks.Infrastructures
{
	public delegate void RepeaterEvent(Repeater repeater, RepeaterEventInfo evt);
}
