/*
 * Defines an immutable record of one endpoint change, together with the string constants used for
 * registration modes, reset requests, change actions, event fields and info keys. EndPointChange
 * pairs an optional unique id with a message and an action string, and exposes them only through
 * getters.
 */
using System;

using Zenvatec.EchoStream.Framework.Messages;

namespace Zenvatec.EchoStream.Framework.EndPoints {
	/// <summary>
	/// Fields are set only in the constructor; a default instance has a null id, message and
	/// action.
	/// </summary>
	internal struct EndPointChange {
		private uint? uniqueId;
		private Message message;
		private string action;

		public EndPointChange(uint? uniqueId, Message message, string action) {
			this.uniqueId = uniqueId;
			this.message = message;
			this.action = action;
		}

		public uint? UniqueId {
			get {
				return (this.uniqueId);
			}
		}

		public Message Message {
			get {
				return (this.message);
			}
		}

		public string Action {
			get {
				return (this.action);
			}
		}
	}

	public static class EndPointNames {
		#region Names
		/// <summary>
		/// A static field rather than a constant, so it can be reassigned at run time.
		/// </summary>
		internal static string EndPointStatusBaseName = "Status";

		internal static class RegistrationModes {
			public const string Disabled = "disable";
			public const string Enabled = "enable";
		}

		internal static class ResetRequests {
			public const string None = "none";
			public const string State = "state";
		}

		/// <summary>
		/// Plain strings rather than an enum; EndPointChange.Action is a free string and is not
		/// checked against these values.
		/// </summary>
		internal static class Actions {
			public const string Add = "add";
			public const string Update = "update";
			public const string Reset = "reset";
			public const string Remove = "remove";
		}

		public static class EventFields {
			public const string Type = "type";
			public const string Success = "success";
			public const string Field = "field";
			public const string UniqueId = "uid";
			public const string Status = "status";
			public const string Options = "options";
			public const string Notes = "notes";
		}

		public static class Infos {
			public const string UniqueId = "src_uid";
			public const string SerialNumber = "src_ser_num";
			public const string Name = "name";
			public const string Location = "loc";
			public const string Notes = "notes";
			public const string LastCheckIn = "last_check_in";
			public const string IsSupervisionMessage = "sup_msg";
			public const string FirstHopUniqueIds = "hop_uid";
			public const string FirstHopSerialNumbers = "hop_ser_num";
			public const string HopCount = "hops";
			public const string RfSignalLevel = "rf_sig_level";
			public const string RfSignalMargin = "rf_sig_margin";
		}
		#endregion
	}
}
