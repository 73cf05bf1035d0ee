using System;

namespace Zenvatec.Grids
{
    /// <summary>
    /// A repeater's serial number (TxID) has been registered to a location of the repeater grid.
    /// </summary>
    public class RepeaterRegisteredEventArgs : EventArgs
    {
        public RepeaterRegisteredEventArgs(string location, string serialNumber)
        {
            Location = location;
            SerialNumber = serialNumber;
        }

        public string Location { get; private set; }

        public string SerialNumber { get; private set; }
    }
}
