/*
 * Holds the access names as string constants. The class has no access modifier, so it is internal
 * and only code in this assembly can use it.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Support
{
	static class AppAccessNames
	{
		public const string RawMessageAccess = "raw-msg";
		public const string RawStateAccess = "raw-state";
		public const string RepeaterUniqueIdsAccess = "repeater-uids";
		public const string AppStorageIoAccess = "app-storage";
		public const string GatewayReservedConfigAccess = "gw-reserved-cfg"; 
	}
}
