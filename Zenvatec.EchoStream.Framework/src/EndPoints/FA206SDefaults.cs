namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Miniature Transmitter,
    /// for External Contact Interface and/or for Seismic Detectors with External Contacts. It may seem silly to have
    /// this information if the information is already in a status observer (<see cref="Security" />) class, but things
    /// like this allow us to re-use existing methods.</summary>
    internal sealed class FA206SDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA206SDefaults()
        {
            // Model number string for the external-contact seismic variant.
            productModelNumber = "FA206S";
            // Tamper is the one extra status field for this model.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
