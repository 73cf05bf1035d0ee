namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Wireless Glass Break Detector - Single
    /// EOL Relay, 902 MHz. It may seem silly to have this information if the information is already in a status
    /// observer (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA203SDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA203SDefaults()
        {
            // Model number string for the single-relay 902 MHz glass break model.
            productModelNumber = "FA203S";
            // Tamper is the only extra field; frequency does not affect the status field list.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
