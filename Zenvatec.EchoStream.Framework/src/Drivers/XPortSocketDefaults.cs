using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Drivers {
	internal sealed class XPortSocketDefaults : NetworkSocketDefaults {
		#region Lantronix Protocol
		// uint8_t cmd[] = { 0, 0, 0, LA_CMD_LANTRONIX_PROBE };

		//LantronixProbe		4 byte array	Request port number , result sent back as LantronixReply 
		//LantronixReply A	6 byte array	Port: fixed integer, uint8 XPort
		//LantronixReply B	7 byte array	Port: fixed integer, uint8 Simulator
		public int LantronixSerialDataPort {
			get {
				return (10001);
			}
		}
		public int LantronixCommandPort {
			get {
				return (30718);
			}
		}
		/// <summary>
		/// A four-byte probe: three zero bytes followed by the command byte.
		/// </summary>
		public byte[] LantronixProbeCommand {
			get {
				byte[] cmd = new byte[4];
				cmd[3] = 0xF6;

				return (cmd);
			}
		}
		/// <summary>
		/// A reply with this byte at offset 3 marks a real XPort.
		/// </summary>
		public byte LantronixResponseXPort {
			get {
				return (0xF7);
			}
		}
		/// <summary>
		/// A reply with this byte at offset 3 marks a simulator that lists its own ports.
		/// </summary>
		public byte LantronixResponseSimulator {
			get {
				return (0x56);
			}
		}
		#endregion
	}
}
