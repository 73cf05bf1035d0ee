namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Recessed Magnetic Transmitter,
    /// Single Contact, 902 MHz. It may seem silly to have this information if the information is already in a status
    /// observer (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA202Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA202Defaults()
        {
            // Model number string for the recessed single contact transmitter.
            productModelNumber = "FA202";
            // Adds only tamper to the inherited status fields.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
