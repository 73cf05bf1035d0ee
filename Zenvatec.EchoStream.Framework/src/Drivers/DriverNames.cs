/*
 * Collects the driver vocabulary: kind names taken from the driver classes, standard baud rates,
 * and the keys drivers store their options under, along with the driver exception family. Every
 * exception derives from DriverException and so from BasicException, and each can carry a details
 * dictionary that BasicException.ToString appends to the message; SerialPort passes its whole
 * option dictionary there. All constructors are internal, so only this assembly raises these
 * exceptions.
 */
using System.Collections.Generic;

using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Drivers {
	public static class DriverNames {
		#region Names
		/// <summary>
		/// Unknown is a fixed literal, while the other kinds are computed on every access by
		/// passing the driver type to Info.ClassName, so renaming a driver class changes its kind
		/// name.
		/// </summary>
		public static class Kinds {
			public const string Unknown = "unknown";

			public static string SerialPort {
				get {
					return (Info.ClassName(typeof(SerialPort)));
				}
			}

			public static string NetworkSocket {
				get {
					return (Info.ClassName(typeof(NetworkSocket)));
				}
			}

			public static string MultiplexerSocket {
				get {
					return (Info.ClassName(typeof(MultiplexerSocket)));
				}
			}

			public static string XPortSocket {
				get {
					return (Info.ClassName(typeof(XPortSocket)));
				}
			}
		}

		public static class BaudRates {
			public const int B4800 = 4800;
			public const int B9600 = 9600;
			public const int B19200 = 19200;
			public const int B38400 = 38400;
			public const int B57600 = 57600;
			public const int B115200 = 115200;
		}

		/// <summary>
		/// Keys into a driver's option dictionary; SerialPort reads its device and baud entries by
		/// these same literal strings, so changing a value here without changing those lookups
		/// would split the two.
		/// </summary>
		public static class Options {
			public const string Device = "device";
			public const string Baud = "baud";
            public const string ReadTimeout = "read_time";
            public const string WriteTimeout = "write_time";
		}
		#endregion
	}

	/// <summary>
	/// Abstract root, so callers can catch any driver failure in one clause; the details overload
	/// hands the dictionary on for BasicException.ToString.
	/// </summary>
	public abstract class DriverException : BasicException {
		internal DriverException(string msg) : base(msg) {
		}

		internal DriverException(string msg, SortedDictionary<string, object> details) : base(msg, details) {
		}
	}

	public sealed class UnknownDriverKindException : DriverException {
		internal UnknownDriverKindException(string msg) : base(msg) {
		}
	}

	public sealed class ConnectionNotOpenException : DriverException {
		internal ConnectionNotOpenException(string msg) : base(msg) {
		}

		internal ConnectionNotOpenException(string msg, SortedDictionary<string, object> details)
			: base(msg, details) {
		}
	}

	public sealed class SerialPortOpenException : DriverException {
		internal SerialPortOpenException(string msg) : base(msg) {
		}

		internal SerialPortOpenException(string msg, SortedDictionary<string, object> details)
			: base(msg, details) {
		}
	}

	public sealed class SerialPortReadException : DriverException {
		internal SerialPortReadException(string msg)
			: base(msg) {
		}

		internal SerialPortReadException(string msg, SortedDictionary<string, object> details)
			: base(msg, details) {
		}
	}

	public sealed class SerialPortWriteException : DriverException {
		internal SerialPortWriteException(string msg)
			: base(msg) {
		}

		internal SerialPortWriteException(string msg, SortedDictionary<string, object> details)
			: base(msg, details) {
		}
	}

	public sealed class NetworkOpenException : DriverException {
		internal NetworkOpenException(string msg) : base(msg) {
		}

		internal NetworkOpenException(string msg, SortedDictionary<string, object> details)
			: base(msg, details) {
		}
	}

	public sealed class NetworkReadException : DriverException {
		internal NetworkReadException(string msg)
			: base(msg) {
		}

		internal NetworkReadException(string msg, SortedDictionary<string, object> details)
			: base(msg, details) {
		}
	}

	public sealed class NetworkWriteException : DriverException {
		internal NetworkWriteException(string msg)
			: base(msg) {
		}

		internal NetworkWriteException(string msg, SortedDictionary<string, object> details)
			: base(msg, details) {
		}
	}
}
