/*
 * Defines the submetering endpoint defaults: a shared base and one sealed class per model. The
 * base constructor sets the market id and message class to "submeter" and starts the status list
 * with low_bat, reset and tamper. Each model constructor then runs after it, sets its model number
 * and appends its own fields. Transitory fields are kept in a separate list and are also copied
 * into the status list.
 */
using System.Collections.Generic;
using System.Linq;

using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
	#region Defaults
	/// <summary>
	/// Both lists are created by field initializers, which run before any constructor body, so
	/// derived constructors can append to them directly.
	/// </summary>
	internal class SubmeteringDefaults : EndPointDefaults {
		public Strings StatusFields {
			get {
				return (this.statusFields);
			}
		}

		public Strings TransitoryStatusFields {
			get {
				return (this.transitoryStatusFields);
			}
		}

		protected Strings statusFields = new Strings();
		protected Strings transitoryStatusFields = new Strings();

		public SubmeteringDefaults() : base() {
			marketId = "submeter";
			messageClass = "submeter";
			statusFields.AddRange(new string[] { "low_bat", "reset", "tamper" });
		}
	}

	/// <summary>
	/// The final status list is low_bat, reset, tamper, delta_count, will_sleep, submeter_count,
	/// submeter_leaks, rapid: eight fields, of which delta_count and will_sleep are also
	/// transitory.
	/// </summary>
	internal sealed class Ex1501Defaults : SubmeteringDefaults {
		public Ex1501Defaults() : base() {
			productModelNumber = "Ex1501";
			transitoryStatusFields.AddRange(new string[] { "delta_count", "will_sleep" });
			statusFields.AddRange(transitoryStatusFields.ToArray());
            statusFields.AddRange(new string[] {"submeter_count", "submeter_leaks", "rapid"});
		}
	}

	internal sealed class Ex1501_EXTDefaults : SubmeteringDefaults {
		public Ex1501_EXTDefaults() : base() {
			productModelNumber = "Ex1501_EXT";
			transitoryStatusFields.AddRange(new string[] { "delta_count", "will_sleep" });
			statusFields.AddRange(transitoryStatusFields.ToArray());
            statusFields.AddRange(new string[] { "submeter_count", "submeter_leaks", "rapid" });
		}
	}

	internal sealed class Ex1501_XLDefaults : SubmeteringDefaults {
		public Ex1501_XLDefaults() : base() {
			productModelNumber = "Ex1501_XL";
			transitoryStatusFields.AddRange(new string[] { "delta_count", "will_sleep" });
			statusFields.AddRange(transitoryStatusFields.ToArray());
            statusFields.AddRange(new string[] { "submeter_count", "submeter_leaks", "rapid" });
		}
	}

	internal sealed class Ex1550Defaults : SubmeteringDefaults {
		public Ex1550Defaults() : base() {
			productModelNumber = "Ex1550";
			transitoryStatusFields.AddRange(new string[] { "delta_count", "will_sleep" });
			statusFields.AddRange(transitoryStatusFields.ToArray());
            statusFields.AddRange(new string[] { "submeter_count", "submeter_leaks", "rapid" });
		}
	}

	/// <summary>
	/// Overrides the base market id with "security" after base() has set "submeter"; the status
	/// list ends with four fields and no transitory ones.
	/// </summary>
	internal sealed class FA5200HDefaults : SubmeteringDefaults {
		public FA5200HDefaults() : base() {
			marketId = "security";
			productModelNumber = "FA5200H";
			statusFields.AddRange(new string[] { "submeter_count" });
		}
	}

	internal sealed class FA5200MDefaults : SubmeteringDefaults {
		public FA5200MDefaults() : base() {
			marketId = "security";
			productModelNumber = "FA5200M";
			statusFields.AddRange(new string[] { "submeter_count" });
		}
	}

	internal sealed class FA5201Defaults : SubmeteringDefaults {
		public FA5201Defaults() : base() {
			productModelNumber = "FA5201";
			statusFields.AddRange(new string[] { "submeter_count" });
		}
	}

	internal sealed class FA5202Defaults : SubmeteringDefaults {
		public FA5202Defaults() : base() {
			productModelNumber = "FA5202";
			statusFields.AddRange(new string[] { "submeter_count" });
		}
	}

	internal sealed class FA5230Defaults : SubmeteringDefaults {
		public FA5230Defaults() : base() {
			productModelNumber = "FA5230";
			statusFields.AddRange(new string[] { "submeter_count" });
		}
	}
	#endregion
}
