/*
 * Network socket driver that defaults to the serial data port from its defaults and finds devices
 * by UDP broadcast. Probe sends the probe command to the broadcast address on the command port. It
 * then polls a non-blocking socket until the response window expires, turning each recognized
 * reply into an "address:port" entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Drivers {
	public sealed class XPortSocket : NetworkSocket {
		// Private instance data
		private XPortSocketDefaults defaults;

		public XPortSocket () : base() {
			this.defaults = new XPortSocketDefaults ();

			this.defaultPort = this.defaults.LantronixSerialDataPort;
		}

		public override List<string> Probe (uint?limit, out Dictionary<string,Message> responses) {
			double responseTimeout = this.defaults.DefaultResponseTimeout;

			// When limit is given, it replaces the 500 ms default as the listening window, in
			// milliseconds.
			if (limit.HasValue) {
				responseTimeout = limit.Value;
			}
			responses = new Dictionary<string, Message>();

			using (Socket comm = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)) {

			comm.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
			comm.Blocking = false;

			comm.SendTo(this.defaults.LantronixProbeCommand, new IPEndPoint(this.defaults.BroadcastAddress,
				this.defaults.LantronixCommandPort));

			IPEndPoint result = new IPEndPoint(IPAddress.Any, 0);
			EndPoint resultEndPoint = result;
			List<string> deviceList = new List<string>();
			DateTime limitTime = DateTime.Now;

			// Collects replies for the whole window rather than stopping at the first; replies
			// from any other port, or with an unrecognized code in byte 3, are ignored.
			while (limitTime.AddMilliseconds(responseTimeout) > DateTime.Now) {
				if (comm.Available == 0) {
					Thread.Sleep(this.defaults.NetworkSleep);
				} else {
					byte[] buffer = new byte[comm.Available];
					comm.ReceiveFrom(buffer, ref resultEndPoint);
					result = (IPEndPoint)resultEndPoint;

					// An XPort reply needs at least four bytes and yields one entry on the fixed
					// serial data port.
					if (buffer.Length >= 4 && buffer[3] == this.defaults.LantronixResponseXPort &&
							result.Port == this.defaults.LantronixCommandPort) {
						deviceList.Add(string.Format("{0}:{1}", result.Address.ToString(),
							this.defaults.LantronixSerialDataPort));
					} else if (buffer.Length >= 5 && buffer[3] == this.defaults.LantronixResponseSimulator &&
							result.Port == this.defaults.LantronixCommandPort) {
						List<byte> bytes = new List<byte>(buffer);

						// Byte 4 gives the number of 2-byte port values that follow from byte 5,
						// and the length check stops at the end of the buffer. A 9-byte reply
						// claiming 3 ports therefore yields 2: i=1 needs 9 bytes, while i=2 would
						// need 11.
						for (int i = 0; (i < buffer[4]) && (5 + (i * 2) + 2 <= bytes.Count); i++) {
							uint value = (uint)ConvertTypes.Bin2Type("uint", bytes.GetRange(5 + (i * 2), 2).ToArray(),
								String.Empty);

							deviceList.Add(string.Format("{0}:{1}", result.Address.ToString(), value));
						}
					}
				}
			}

			return (deviceList);
			}
		}
	}
}
