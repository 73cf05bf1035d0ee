namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Wireless Glass Break Detector - Single
    /// EOL Relay. It may seem silly to have this information if the information is already in a status observer
    /// (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA205SDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA205SDefaults()
        {
            // Model number string for this single-relay glass break model.
            productModelNumber = "FA205S";
            // Tamper is the only extra status field, as with the other glass break detectors.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
