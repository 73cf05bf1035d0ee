namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Recessed Magnetic Transmitter with
    /// Lead Wires. It may seem silly to have this information if the information is already in a status observer
    /// (<see cref="Security" />) class, but things like this allow us to re-use existing methods.</summary>
    internal sealed class FA209Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public FA209Defaults()
        {
            // Model number string for the recessed transmitter with lead wires.
            productModelNumber = "FA209";
            // Adds only tamper to the inherited status fields.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
