namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a Doorbell. It may seem silly to have this information
    /// if the information is already in a status observer (<see cref="Security" />) class, but things like this allow
    /// us to re-use existing methods.</summary>
    internal sealed class Ex1265Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public Ex1265Defaults()
        {
            // Model number string for the doorbell defaults; keep it equal to the product name.
            productModelNumber = "Ex1265";
            // The doorbell adds tamper and nothing else to the inherited status fields.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
