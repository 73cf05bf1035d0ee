namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a Hardwired SMART Alert Sensor. It may seem silly to
    /// have this information if the information is already in a status observer (<see cref="Security" />) class, but
    /// things like this allow us to re-use existing methods.</summary>
    internal sealed class Ex1254Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public Ex1254Defaults()
        {
            // Unlike its siblings this sensor adds no tamper field; it reports three extra alarm
            // inputs instead.
            productModelNumber = "Ex1254";
            // Alarm channels B, C and D are appended here; alarm A is not in this list.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsAlarmB,
                SecurityNames.Statuses.IsAlarmC,
                SecurityNames.Statuses.IsAlarmD
            } );
        }
    }
}
