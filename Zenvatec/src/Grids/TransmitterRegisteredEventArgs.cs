using System;

namespace Zenvatec.Grids
{
    /// <summary>
    /// A transmitter's TxID has been registered to a unit of the unit grid.
    /// </summary>
    public class TransmitterRegisteredEventArgs : EventArgs
    {
        public TransmitterRegisteredEventArgs(string buildingName, string unitName, string txid)
        {
            BuildingName = buildingName;
            UnitName = unitName;
            TXID = txid;
        }

        public string BuildingName { get; private set; }

        public string UnitName { get; private set; }

        public string TXID { get; private set; }
    }
}
