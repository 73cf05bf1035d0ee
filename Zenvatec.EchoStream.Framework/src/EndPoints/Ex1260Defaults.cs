namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a Wired to Wireless Bridge. It may seem silly to have
    /// this information if the information is already in a status observer (<see cref="Security" />) class, but things
    /// like this allow us to re-use existing methods.</summary>
    internal sealed class Ex1260Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public Ex1260Defaults()
        {
            // Model number string keys these bridge defaults; keep it matching the product name.
            productModelNumber = "Ex1260";
            // Tamper is the only extra status field this bridge contributes to the inherited list.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
