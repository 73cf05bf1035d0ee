namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Surface Mount Magnetic Transmitter,
    /// Open Contact, 916 MHz. It may seem silly to have this information if the information is already in a status
    /// observer (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA210Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA210Defaults()
        {
            // Model number string for the surface mount magnetic transmitter.
            productModelNumber = "FA210";
            // Tamper is the single extra status field for this contact.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
