namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert WSN Key. It may seem silly to have this
    /// information if the information is already in a status observer (<see cref="Security" />) class, but things like
    /// this allow us to re-use existing methods.</summary>
    internal sealed class Ex1262Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public Ex1262Defaults()
        {
            // Model number string that these key defaults are registered under.
            productModelNumber = "Ex1262";
            // Tamper is the one extra status field for this key model.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
