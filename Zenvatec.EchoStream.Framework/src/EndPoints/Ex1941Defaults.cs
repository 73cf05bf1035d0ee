namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>This class documents the default information for a SMART Alert Wall Button. It may seem silly to have
    /// this information if the information is already in a status observer (<see cref="Security" />) class, but things
    /// like this allow us to re-use existing methods.</summary>
    internal sealed class Ex1941Defaults : SecurityDefaults
    {
        /// <summary>The class constructor, which initializes important product instance variables.</summary>
        public Ex1941Defaults()
        {
            // Model number string for the wall button defaults.
            productModelNumber = "Ex1941";
            // Tamper plus a second alarm channel B, since this button reports one more input than
            // most single-field models here.
            statusFields.AddRange( new string[] {
                SecurityNames.Statuses.IsTampered,
                SecurityNames.Statuses.IsAlarmB
            } );
        }
    }
}
