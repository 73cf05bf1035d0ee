namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Sub-Miniature Magnetic Transmitter,
    /// Open Contact, 916 MHz. It may seem silly to have this information if the information is already in a status
    /// observer (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA210MDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA210MDefaults()
        {
            // Model number string for the sub-miniature magnetic transmitter.
            productModelNumber = "FA210M";
            // Adds only tamper, the same list as the full-size contact.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
