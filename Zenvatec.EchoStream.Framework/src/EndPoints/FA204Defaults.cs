namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Dual Magnetic Transmitter. It may seem
    /// silly to have this information if the information is already in a status observer (<see cref="Security" />)
    /// class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA204Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA204Defaults()
        {
            // Model number string for the dual magnetic transmitter.
            productModelNumber = "FA204";
            // Tamper is the only added field even though the transmitter has two magnetic inputs.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
