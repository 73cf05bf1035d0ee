using Zenvatec.EchoStream.Framework;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	/// <summary>
	/// This event structure significantly improves code readability.
	/// </summary>
	public sealed class EnvironmentalEventInfo : EndPointEventInfo
	{
		/// <summary>
		/// This constructor populates the object with common default values for all environmental sensors.
		/// </summary>
		public EnvironmentalEventInfo() : base()
		{
			// This space intentionally left blank.	
		}

		/// <summary>
		/// This property provides read-only access to the environmental status.
		/// </summary>
		public EnvironmentalStatus Status
		{
			get
			{
				// Casting fails if the stored status is not an EnvironmentalStatus, as with the
				// AnalogStatus that Analog events carry.
				return (EnvironmentalStatus) this["status"];
			}
		}

		/// <summary>
		/// This property provides read-only access to the environmental options.
		/// </summary>
		public EnvironmentalOptions Options
		{
			get
			{
				// Options are null for events raised without options_here.
				return (EnvironmentalOptions) this["options"];
			}
		}
	}

}
