/*
 * Network socket defaults plus one fixed multiplexer command port number.
 */
namespace Zenvatec.EchoStream.Framework.Drivers {
	internal sealed class MultiplexerSocketDefaults : NetworkSocketDefaults {
		public int MultiplexerCommandPort {
			get {
				return (32187);
			}
		}
	}
}
