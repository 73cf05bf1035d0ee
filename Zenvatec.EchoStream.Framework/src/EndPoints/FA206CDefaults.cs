namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Miniature Transmitter,
    /// for External Contact Interface and/or for Seismic Detectors with Internal Contacts and 5-Min Supervisory Rate. 
    /// It may seem silly to have this information if the information is already in a status observer
    /// (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA206CDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA206CDefaults()
        {
            // Model number string for the variant with the shorter supervisory rate.
            productModelNumber = "FA206C";
            // Tamper only; the supervisory rate does not add a status field.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
