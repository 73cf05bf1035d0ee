using Zenvatec.EchoStream.Framework;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	/// <summary>
	/// This sortable collection of named and strongly-typed members provides information about an environmental
	/// sensor at any given moment.  Lateral and upward access is fast and convenient, while downwards access is
	/// fast but requires a cast and potentially a copy.
	/// </summary>
	public sealed class EnvironmentalStatus : EndPointStatus
	{
		/// <summary>
		/// This constructor prepares for a new instance.
		/// </summary>
		public EnvironmentalStatus() : base()
		{
			// This space intentionally left blank.		
		}
		
		/// <summary>
		/// This constructor copies the values from one instance into a new one.
		/// </summary>
		public EnvironmentalStatus(EnvironmentalStatus original) : base(original)
		{
			// This space intentionally left blank.		
		}

		/// <summary>
		/// This value provides access to the Internal Temperature status.
		/// </summary>
		public float? TemperatureInternal
		{
			get
			{
				// Each getter returns null when the key is absent or its value is null, and throws
				// if another boxed type is stored.
				return (float?) this["temp_int"];
			}
		}

		/// <summary>
		/// This value provides access to the External Temperature status.
		/// </summary>
		public float? TemperatureExternal
		{
			get
			{
				return (float?) this["temp_ext"];
			}
		}

		/// <summary>
		/// This value provides access to the Internal Humidity status.
		/// </summary>
		public float? HumidityInternal
		{
			get
			{
				return (float?) this["hum_int"];
			}
		}

		/// <summary>
		/// This value provides access to the External Humidity status.
		/// </summary>
		public float? HumidityExternal
		{
			get
			{
				return (float?) this["hum_ext"];
			}
		}
		
		/// <summary>
		/// This boolean provides access to the Internal Temperature has changed flag.
		/// </summary>
		public bool? HasTemperatureInternalChanged
		{
			get
			{
				// The delta flags report a change since the last poll, separate from the readings
				// above.
				return (bool?) this["delta_temp_int"];
			}
		}

		/// <summary>
		/// This boolean provides access to the External Temperature has changed flag.
		/// </summary>
		public bool? HasTemperatureExternalChanged
		{
			get
			{
				return (bool?) this["delta_temp_ext"];
			}
		}

		/// <summary>
		/// This boolean provides access to the Internal Humidity has changed flag.
		/// </summary>
		public bool? HasHumidityInternalChanged
		{
			get
			{
				return (bool?) this["delta_hum_int"];
			}
		}

		/// <summary>
		/// This boolean provides access to the External Humidity has changed flag.
		/// </summary>
		public bool? HasHumidityExternalChanged
		{
			get
			{
				return (bool?) this["delta_hum_ext"];
			}
		}
		
		/// <summary>
		/// This boolean provides access to the Low Battery flag.
		/// </summary>
		public bool? IsLowBattery
		{
			get
			{
				// Low battery and reset use the same keys as the analog statuses, so both kinds of
				// sensor share these names.
				return (bool?) this["low_bat"];
			}
		}

		/// <summary>
		/// This boolean provides access to the Reset flag.
		/// </summary>
		public bool? IsReset
		{
			get
			{
				return (bool?) this["reset"];
			}
		}
	}
}
