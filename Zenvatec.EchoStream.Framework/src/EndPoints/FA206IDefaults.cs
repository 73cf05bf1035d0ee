namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Miniature Transmitter,
    /// for Seismic Detectors with Internal Contacts. It may seem silly to have this information if the information is
    /// already in a status observer (<see cref="Security" />) class, but things like this allow us to re-use existing
    /// methods.</summary>
    internal sealed class FA206IDefaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA206IDefaults()
        {
            // Model number string for the internal-contact seismic transmitter.
            productModelNumber = "FA206I";
            // Adds tamper only; the seismic input needs no extra status field here.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
