//---------------------------------------------------------------
// SerialNumberType.cs
//---------------------------------------------------------------

using System;
using Zenvatec.EchoStream.Framework.Messages;

// Define/declare:
using TxIdTypes = Zenvatec.TapWatch.LoggerWare.PgDatabase.TapWatchProperty.TxIdTypes;

using Resources = Zenvatec.Properties.Resources;       // Multilanguage-support                          \\


namespace Zenvatec
    {
    // The class declares static members named Conventional,
    // EnhancedOnly, EchostreamTW2 and Dual.
    // The scheme name is held in SerialNumberType.Description
    public class SerialNumberType
        {
        /// <summary>
        /// Description doubles as the scheme key: SerialNumberToTxId and TxIdToSerialNumber apply
        /// Offset to "E" models only when it equals "Enhanced + Offset", and the static lookups
        /// match on it.
        /// </summary>
        public string Description { get; private set; }
        public string MarketId { get; private set; }
        public uint Offset { get; private set; }

        public static SerialNumberType Conventional = new SerialNumberType("security", 0, "Conventional");
        public static SerialNumberType EnhancedOnly = new SerialNumberType("submeter", 0, "Enhanced");
        /// <summary>
        /// 4521984 is 0x450000, so with this scheme serial 100 maps to txId 0xA0000000 + 0x450064 =
        /// 0xA0450064.
        /// </summary>
        public static SerialNumberType EchostreamTW2 = new SerialNumberType("submeter", 4521984, "Enhanced + Offset");
        public static SerialNumberType Dual = null;


        /// <summary>
        /// Sets the same values as EnhancedOnly, so a default-constructed instance converts
        /// identically to it.
        /// </summary>
        public SerialNumberType()
            {
            MarketId = "submeter";
            Description = "Enhanced";
            Offset = 0;
            }

        public SerialNumberType(string marketId, uint offset, string description)
            {
            MarketId = marketId;
            Offset = offset;
            Description = description;
            }

        /// <summary>
        /// Only empty, "Enhanced" and "Enhanced + Offset" are accepted, so passing
        /// Conventional.Description ("Conventional") throws.
        /// </summary>
        public static TxIdTypes SerialNumberTypeToLoggerwareTxIdFormat(string serialNumberType)
            {
            if (String.IsNullOrEmpty(serialNumberType))
                return TxIdTypes.Enhanced;
            if (serialNumberType == "Enhanced")
                return TxIdTypes.Enhanced;
            if (serialNumberType == "Enhanced + Offset")
                return TxIdTypes.EnhancedPlusOffset;
            throw new Exception("Undefined TW3 SerialNumberType");
            }

        /// <summary>
        /// Returns 0 when serialNumber is not a valid unsigned integer, which TxIdToSerialNumber in
        /// turn maps back to an empty string.
        /// </summary>
        public uint SerialNumberToTxId(string serialNumber, string txModelName)
            {
            uint txId = 0;
            uint value = 0;
            bool success = UInt32.TryParse(serialNumber, out value);

            if (success)
                {
                // A missing or unknown model name is treated like an offset "E" model; in that
                // branch only the low 24 bits of serial plus Offset are kept, so with a zero
                // Offset this is 0xA0000000 plus the serial masked to 24 bits.
                if (String.IsNullOrEmpty(txModelName) || txModelName == Resources.UnknownText || (Description == "Enhanced + Offset" && txModelName.StartsWith("E")))
                    txId = 0xA0000000 + ((value + Offset) & 0x00FFFFFF);
                else if (txModelName.StartsWith("FA5200") || txModelName == "FA5525" || txModelName == "FA5570-CONV") // open fa tx
                    txId = 0xB2000000 + value;
                else
                    txId = 0xA0000000 + value;
                }

            return txId;
            }

        public string TxIdToSerialNumber(uint? txId, string txModelName)
            {
            // Null and zero both mean no transmitter, matching the 0 that SerialNumberToTxId
            // returns on unparsable input.
            if (!txId.HasValue || txId == 0)
                return String.Empty;

            // Uses the same model test as SerialNumberToTxId, subtracting Offset and masking to 24
            // bits so the value added there is taken back off within the 24-bit range.
            if (String.IsNullOrEmpty(txModelName) || txModelName == Resources.UnknownText || (Description == "Enhanced + Offset" && txModelName.StartsWith("E")))
                return ((Message.SerialNumberFromUniqueId(txId) - Offset) & 0x00FFFFFF).ToString();
            else
                return (Message.SerialNumberFromUniqueId(txId) & 0x00FFFFFF).ToString();
            }

        public string TxIdToSerialNumber(string txId, string txModelName)
            {
            // Empty, "0" and "UNREG"-prefixed ids give an empty serial without parsing.
            if (String.IsNullOrEmpty(txId) || txId == "0" || txId.StartsWith("UNREG"))
                return String.Empty;

            uint value = 0;
            bool success = UInt32.TryParse(txId, out value);

            // An unparsable id becomes 0, which the nullable overload turns into an empty string.
            return TxIdToSerialNumber((uint?)(success ? value : 0), txModelName);
            }

        /// <summary>
        /// Accepts either a numeric TxIdTypes value or a description text; every unrecognised or
        /// empty input falls back to EnhancedOnly, so Conventional and Dual are never returned from
        /// here.
        /// </summary>
        public static SerialNumberType GetSerialNumberType(string description)
            {
            if (String.IsNullOrEmpty(description))
                return EnhancedOnly;

            int value = 0;
            // A numeric string is checked against the enum values first, so a description made
            // only of digits is never compared as text.
            if (Int32.TryParse(description, out value))
                {
                switch (value)
                    {
                    case (int)TxIdTypes.Enhanced:
                        return SerialNumberType.EnhancedOnly;
                    case (int)TxIdTypes.EnhancedPlusOffset:
                        return SerialNumberType.EchostreamTW2;
                    default:
                        return SerialNumberType.EnhancedOnly;
                    }
                }
            else
                {
                switch (description)
                    {
                    case "Enhanced":
                        return SerialNumberType.EnhancedOnly;
                    case "Enhanced + Offset":
                        return SerialNumberType.EchostreamTW2;
                    default:
                        return SerialNumberType.EnhancedOnly;
                    }
                }
            }

        /// <summary>
        /// Both masks are compared after shifting, faMask into bits 16 to 23 and submeteringMask
        /// into bits 24 to 31; for example faMask 1 rejects the serial 65536.
        /// </summary>
        public static uint GetSerialNumberValue(string serialNumber, uint faMask, uint submeteringMask)
            {
            // If FA SerialNumber masked as Enhanced and serialNumber creates submeteringMask for SN24-31, set SerialNumberValue to 0
            // If SubmeterSerialNumber masked as Enhanced low-byte value is overflowed and serialNumber creates faMask for SN 16-23, set SerialNumberValue to 0
            uint serialNumberValue = 0;
            if (!String.IsNullOrEmpty(serialNumber))
                {
                // An unparsable serial leaves the result at 0.
                bool serialNumberMaskPassing = UInt32.TryParse(serialNumber, out serialNumberValue);
                if (!serialNumberMaskPassing)
                    serialNumberValue = 0;

                if (serialNumberValue < 0 || serialNumberValue == (faMask << 16) || serialNumberValue == (submeteringMask << 24))
                    serialNumberValue = 0;
                }
            // Returns 0 for empty, unparsable or mask-equal input; otherwise returns the parsed
            // value.
            return serialNumberValue;
            }
        } // End of SerialNumberType class
    }  // End of Zenvatec namespace
