/*
 * Serial tuning values: 9600 baud, 64 KiB port buffers, a 128 KiB queue size, and a 1 ms idle
 * sleep.
 */
namespace Zenvatec.EchoStream.Framework.Drivers {
	internal sealed class SerialPortDefaults : DriverDefaults {
		public int DefaultBaudRate {
			get {
				return (DriverNames.BaudRates.B9600);
			}
		}

		public int SerialPortBufferSize {
			get {
				return (64 * 1024);
			}
		}

		public int MaxReceivedDataSize {
			get {
				return (128 * 1024);
			}
		}

		public int ManagementSleep {
			get {
				return (1);
			}
		}
	}
}
