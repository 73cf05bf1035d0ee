using System;
using Zenvatec.EchoStream.Framework;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	/// <summary>
	/// This module defines the analog-specific names used by the EchoStream Framework.
	/// </summary>
	public static class AnalogNames
	{
		/// <summary>
		/// This module specifies the kinds of Analog sensors.
		/// </summary>
		public static class Kinds
		{
			/// <summary>
			/// This default Analog kind indicates that the sensor has not been defined.
			/// </summary>
			public const string Unknown = "unknown";

			/// <summary>
			/// This is the Ex1702 Analog sensor kind.
			/// </summary>
			public static string Ex1702
			{
				get
				{
					// The kind string comes from the class name, so renaming the class changes
					// saved kinds and CreateByKind matching.
					return Info.ClassName(typeof(Ex1702));
				}
			}
		}

		/// <summary>
		/// These are the reportable analog-specific events.
		/// </summary>
		public static class Events
		{
			/// <summary>
			/// This event code indicates that the device's Channel One value has changed.
			/// </summary>
			public const string ChannelOneHasChanged = "delta_ch1";

			/// <summary>
			/// This event code indicates that the device's Channel Two value has changed.
			/// </summary>
			public const string ChannelTwoHasChanged = "delta_ch2";

			/// <summary>
			/// This event code indicates that the device's battery status has changed.
			/// </summary>
			public const string LowBatteryStatusChanged = "low_bat";

			/// <summary>
			/// This event code indicates that the device's reset status has changed.
			/// </summary>
			public const string ResetStatusChanged = "reset";

			/// <summary>
			/// This event code indicates that the device has checked in.
			/// </summary>
			public const string CheckedIn = "check-in";

			/// <summary>
			/// This event code indicates that an device has been successfully added to the network.
			/// </summary>
			public const string AddedEndPoint = "add";

			/// <summary>
			/// This event code indicates that an device has been successfully removed from the network.
			/// </summary>
			public const string RemovedEndPoint = "remove";
		}

		/// <summary>
		/// These are the reportable analog-specific options.
		/// </summary>
		public static class Options
		{
			/// <summary>
			/// This option code is the application IDfor each analog data type.  Returned with check-in events.
			/// </summary>	
			public const string ApplicationId = "app_id";
			
			/// <summary>
			/// This option code indicates the Transmit Measurement Frequency.  Returned with check-in events.
			/// </summary>	
			public const string TransmitMeasurementFrequency = "xmit_time";

			/// <summary>
			/// This option code indicates the Sensor Measurement Interval.  Returned with check-in events.
			/// </summary>	
			public const string SensorMeasurementInterval = "measure_time";

			/// <summary>
			/// This option code indicates the Sensor Delta Threshold.  Returned with check-in events.
			/// </summary>
			public const string SensorDeltaThreshold = "ana_delta_trig";
		}

		/// <summary>
		/// These are the sensor data values.
		/// </summary>
		public static class Sensors
		{
			/// <summary>
			/// This is the Sensor Data Format. Returned with check-in events.
			/// </summary>
			public const string SensorDataFormat = "ana_format";
			
			/// <summary>
			/// This is the Channel One value. Returned with check-in events.
			/// </summary>
			public const string ChannelOne = "ana_ch1";

			/// <summary>
			/// This is the Channel Two value.  Returned with check-in events.
			/// </summary>
			public const string ChannelTwo = "ana_ch2";
		}

		/// <summary>
		/// These are the reportable analog-specific statuses.
		/// </summary>
		public static class Statuses
		{
			/// <summary>
			/// This status code indicates whether the sensor first Channel Data value has changed since the last poll.
			/// </summary>
			public const string HasChannelOneChanged = "delta_ch1";

			/// <summary>
			/// This status code indicates whether the sensor second Channel Data value has changed since the last poll.
			/// </summary>
			public const string HasChannelTwoChanged = "delta_ch2";

			/// <summary>
			/// This status code indicates whether the sensor detected a low battery.
			/// </summary>
			public const string IsLowBattery = "low_bat";

			/// <summary>
			/// This status code indicates whether the sensor detected a power interruption since the last poll.
			/// </summary>
			public const string IsReset = "reset";
		}
	}
}
