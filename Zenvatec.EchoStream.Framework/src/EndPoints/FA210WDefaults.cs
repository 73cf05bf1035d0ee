namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Wired Window Detector,
    /// Open Contact, 916 MHz. It may seem silly to have this information if the information is already in a status
    /// observer (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA210WDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA210WDefaults()
        {
            // Model number string for the wired window detector.
            productModelNumber = "FA210W";
            // Tamper is the only status field added for this detector.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
