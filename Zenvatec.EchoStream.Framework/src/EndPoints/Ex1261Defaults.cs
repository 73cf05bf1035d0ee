namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert WSN Transponder. It may seem silly to
    /// have this information if the information is already in a status observer (<see cref="Security" />) class, but
    /// things like this allow us to re-use existing methods.</summary>
    internal sealed class Ex1261Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public Ex1261Defaults()
        {
            // Model number string for the transponder; a mismatch would detach these defaults from
            // the device.
            productModelNumber = "Ex1261";
            // Adds only tamper to the inherited status fields for this model.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
