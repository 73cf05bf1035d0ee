using System;

namespace Zenvatec
{
    /// <summary>
    /// Coordinator Device info
    /// </summary>
    class DeviceDetail
    {
        private string serialNumber = string.Empty;

        public string Type { get; set; }
        public string Model { get; set; }
        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;
                // Null or empty is stored as "0", and all three IDs become 0 rather than
                // 0xA0000000.
                if (string.IsNullOrEmpty(serialNumber))
                {
                    serialNumber = "0";
                    TxIdCurrent = 0;
                    TxIdAddOffset = 0;
                    TxIdSubtractOffset = 0;
                }
                else
                {
                    // long.Parse throws on a non-numeric serial after the field is already set, so
                    // the IDs keep their earlier values.
                    TxIdCurrent = long.Parse(SerialNumber) + 0xA0000000;
                    // For serial 16, 0xA0000010 + 0x450000 gives 0xA0450010.
                    TxIdAddOffset = (TxIdCurrent + 0x450000) & 0xA0FFFFFF; // Need to ensure that we are not adding above 0xA0FFFFFF, as the Coordinator will truncate, causing mismatch
                    TxIdSubtractOffset = (TxIdCurrent - 0x450000) & 0xA0FFFFFF; // Need to ensure that we are not subtracting below 0
                }
            }
        }
        public long TxIdCurrent { get; private set; }
        public long TxIdAddOffset { get; private set; }
        public long TxIdSubtractOffset { get; private set; }
        
        public string PropertyName { get; set; }
        public string BuildingName { get; set; }
        public string UnitName { get; set; }

        public Guid Id { get; set; }

    }
}
