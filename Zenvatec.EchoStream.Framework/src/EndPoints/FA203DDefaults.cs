namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Glass Break Detector - Dual EOL Relay,
    /// 902 MHz. It may seem silly to have this information if the information is already in a status observer
    /// (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA203DDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA203DDefaults()
        {
            // Model number string for the dual-relay 902 MHz glass break model.
            productModelNumber = "FA203D";
            // Only tamper is added here, matching the other glass break variants.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
