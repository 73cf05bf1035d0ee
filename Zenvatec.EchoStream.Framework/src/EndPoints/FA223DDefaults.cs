namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Wireless Glass Break Detector - Dual
    /// EOL Relay. It may seem silly to have this information if the information is already in a status observer
    /// (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA223DDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA223DDefaults()
        {
            // Model number string for the dual-relay glass break detector.
            productModelNumber = "FA223D";
            // Same tamper-only list as the single-relay model despite the second relay.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
