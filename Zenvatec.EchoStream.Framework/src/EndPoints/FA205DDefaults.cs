namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Wireless Glass Break Detector - Dual
    /// EOL Relay. It may seem silly to have this information if the information is already in a status observer
    /// (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA205DDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA205DDefaults()
        {
            // Model number string for this dual-relay glass break model.
            productModelNumber = "FA205D";
            // Adds tamper only, like every other glass break variant in this set.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
