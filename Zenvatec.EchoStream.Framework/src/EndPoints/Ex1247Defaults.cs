namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Key Work Switch. It may seem silly to
    /// have this information if the information is already in a status observer (<see cref="Security" />) class, but
    /// things like this allow us to re-use existing methods.</summary>
    internal sealed class Ex1247Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public Ex1247Defaults()
        {
            // The model number string is what identifies these defaults; it must match the model
            // this class documents or status lookups by model go astray.
            productModelNumber = "Ex1247";
            // Only tamper is added on top of the base security fields, so this switch reports no
            // extra alarm channels.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered
            } );
        }
    }
}
