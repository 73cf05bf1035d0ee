namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Miniature Transmitter,
    /// for External Contact Interface and/or for Seismic Detectors with Internal Contacts and Balanced Magnetic Switch.
    /// It may seem silly to have this information if the information is already in a status observer
    /// (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA206DSDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA206DSDefaults()
        {
            // Model number string for the balanced magnetic switch variant.
            productModelNumber = "FA206DS";
            // Adds tamper only, the same list as the other miniature transmitters.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
