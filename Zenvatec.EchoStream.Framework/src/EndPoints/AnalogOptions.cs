using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	/// <summary>
	/// This module houses the configuration arguments that can be applied by the Analog class to support the
	/// application (which cannot configure the receiver).
	/// </summary>
	public class AnalogOptions : BasicStatusInfo
	{
		/// <summary>
		/// This value provides access to the endPoint's Unique ID.
		/// </summary>
		public uint UniqueId
		{
			get
			{
				// Throws if src_uid is missing; copyOptions always sets it.
				return (uint) this["src_uid"];
			}
		}
		
		/// <summary>
		/// This value provides read-only access to the device's serial number.
		/// </summary>
		public uint? SerialNumber
		{
			get
			{
				return (uint?) this["src_ser_num"];
			}
		}
		
		/// <summary>
		/// This value provides read-only access to the device's sensor delta threshold.
		/// </summary>
		public float? SensorDeltaThreshold
		{
			get
			{
				// These casts assume the message stores the option values as floats; another boxed
				// type throws InvalidCastException.
				return (float?) this["ana_delta_trig"];
			}
		}
		
		/// <summary>
		/// This value provides read-only access to the device's sensor measurement interval.
		/// </summary>
		public float? SensorMeasurementInterval
		{
			get
			{
				return (float?) this["measure_time"];
			}
		}
		
		/// <summary>
		/// This value provides read-only access to the device's transmit measurement frequency.
		/// </summary>
		public float? TransmitMeasurementFrequency
		{
			get
			{
				return (float?) this["xmit_time"];
			}
		}
		
		/// <summary>
		/// This constructor prepares for a new instance.
		/// </summary>
		public AnalogOptions() : base()
		{
			// This space intentionally left blank.
		}
	}
}
