/*
 * Adds network defaults: a 500 ms probe response timeout, port zero, a 1 ms poll sleep, and a new
 * broadcast address on each access.
 */
using System.Net;

namespace Zenvatec.EchoStream.Framework.Drivers {
	internal class NetworkSocketDefaults : DriverDefaults {
		public double DefaultResponseTimeout {
			get {
				return (500.0);
			}
		}

		public int DefaultPort {
			get {
				return (0);
			}
		}

		public int NetworkSleep {
			get {
				return (1);
			}
		}

		public IPAddress BroadcastAddress {
			get {
				return (new IPAddress(new byte[] { 255, 255, 255, 255 }));
			}
		}
	}
}
