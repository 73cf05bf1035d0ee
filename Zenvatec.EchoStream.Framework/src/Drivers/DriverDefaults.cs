/*
 * Base driver defaults: a read timeout of zero and a write timeout of five.
 */
namespace Zenvatec.EchoStream.Framework.Drivers {
	internal class DriverDefaults {
		public double DefaultReadTimeout {
			get {
				return (0.0);
			}
		}

		public double DefaultWriteTimeout {
			get {
				return (5.0);
			}
		}
	}
}
