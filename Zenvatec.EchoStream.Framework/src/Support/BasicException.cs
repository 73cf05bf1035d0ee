/*
 * Exception base that carries an optional sorted details dictionary and renders it in ToString.
 */
using System;
using System.Collections.Generic;

namespace Zenvatec.EchoStream.Framework.Support {
	public abstract class BasicException : Exception {
		SortedDictionary<string, object> details;

		internal BasicException(string msg) : this(msg, null) {
		}

		internal BasicException(string msg, SortedDictionary<string, object> details) : base(msg) {
			this.details = details;
		}

		public SortedDictionary<string, object> Details {
			get {
				return (details);
			}
		}

		/// <summary>
		/// Replaces Exception.ToString with the message plus " &lt;key:value&gt;" for each entry in
		/// key order, writing "null" for null values; with details {baud:9600}, "Open failed"
		/// becomes "Open failed &lt;baud:9600&gt;".
		/// </summary>
		public override string ToString() {
			string result = this.Message;

			if (details != null) {
				foreach (string key in this.details.Keys) {
					result +=
						string.Format(" <{0}:{1}>", key, (details[key] != null ? details[key].ToString() : "null"));
				}
			}

			return (result);
		}
	}
}
