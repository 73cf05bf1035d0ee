namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Miniature Transmitter,
    /// for External Contact Interface and/or for Seismic Detectors with Internal Contacts. It may seem silly to have
    /// this information if the information is already in a status observer (<see cref="Security" />) class, but things
    /// like this allow us to re-use existing methods.</summary>
    internal sealed class FA206BDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA206BDefaults()
        {
            // Model number string for this variant that accepts external and internal contacts.
            productModelNumber = "FA206B";
            // Tamper is the only extra field despite the added external contact interface.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
