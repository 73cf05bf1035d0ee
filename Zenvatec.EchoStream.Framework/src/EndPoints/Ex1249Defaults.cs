namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Pull Cord. It may seem silly to have this
    /// information if the information is already in a status observer (<see cref="Security" />) class, but things like
    /// this allow us to re-use existing methods.</summary>
    internal sealed class Ex1249Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public Ex1249Defaults()
        {
            // Model number must stay identical to the product name used elsewhere for this pull
            // cord.
            productModelNumber = "Ex1249";
            // Adds tamper as the single model-specific status field beyond those the base class
            // provides.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
