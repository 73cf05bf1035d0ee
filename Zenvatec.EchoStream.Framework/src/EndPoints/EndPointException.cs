/*
 * Declares the endpoint exception family on BasicException, each type with only an internal
 * message constructor. EndPointIsPendingException is the exception to this pattern: it derives
 * from NetworkException instead.
 */
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
	public abstract class EndPointException : BasicException {
		internal EndPointException(string msg) : base(msg) {
		}
	}

	/// <summary>
	/// Because this derives from NetworkException, a catch of EndPointException does not catch it.
	/// </summary>
	public sealed class EndPointIsPendingException : Networks.NetworkException {
		internal EndPointIsPendingException(string msg) : base(msg) {
		}
	}

	public sealed class EndPointNotRunningException : EndPointException {
		internal EndPointNotRunningException(string msg) : base(msg) {
		}
	}

	public sealed class EndPointAlreadyRunningException : EndPointException {
		internal EndPointAlreadyRunningException(string msg) : base(msg) {
		}
	}

	public sealed class InvalidSavedEndPointStateException : EndPointException {
		internal InvalidSavedEndPointStateException(string msg) : base(msg) {
		}
	}

	public sealed class NotEmptyEndPointException : EndPointException {
		internal NotEmptyEndPointException(string msg) : base(msg) {
		}
	}

	public sealed class UnknownEndPointKindException : EndPointException {
		internal UnknownEndPointKindException(string msg) : base(msg) {
		}
	}
}
