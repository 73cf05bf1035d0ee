/*
 * Abstract base for network exceptions, constructible only within this assembly.
 */
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks {
	public abstract class NetworkException : BasicException {
		internal NetworkException(string msg) : base(msg) {
		}
	}
}
