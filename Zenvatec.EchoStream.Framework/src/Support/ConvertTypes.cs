/*
 * Converts field values between big-endian byte arrays and .NET objects, chosen by a type tag of
 * "uint", "float", "bool" or "list". List values are mapped to and from numeric codes through
 * Parser.ListLookup, using the field name. Byte order is flipped on little-endian machines in both
 * directions, so the byte arrays are most significant byte first.
 */
using Zenvatec.EchoStream.Framework.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zenvatec.EchoStream.Framework.Support {
    internal static class ConvertTypes {
        public static object Bin2Type(string data_type, byte[] data, string name) {
            if(BitConverter.IsLittleEndian) {
                List<byte> reversed = new List<byte>();
                reversed.AddRange(data);
                reversed.Reverse();
                data = reversed.ToArray();
            }
            if(data_type == "uint") { return bin2int(data); }
            if(data_type == "float") { return bin2flt(data); }
            if(data_type == "bool") { return bin2bool(data); }
            if(data_type == "list") { return bin2list(data, name); }
            // An unknown type tag gives null rather than throwing.
            return null;
        }

        private static object bin2int(byte[] data) {    // We want to actually allow .LT. 4.
            List<byte> bytes = new List<byte>(data);
            // Zero-pads short input to four bytes on the high-order side after the reversal. For
            // example, on a little-endian machine {0x01,0x02} becomes {0x02,0x01}, then
            // {0x02,0x01,0,0}, which gives 258. Input longer than four bytes uses only its first
            // four.
            for(int index = bytes.Count; index<4; index++) {
                if(BitConverter.IsLittleEndian) { bytes.Add(0); }
                else { bytes.Insert(0, 0); }
            }
            return BitConverter.ToUInt32(bytes.ToArray(), 0);
        }
        private static object bin2flt(byte[] data) { return BitConverter.ToSingle(data, 0); }
        private static object bin2bool(byte[] data) { return BitConverter.ToBoolean(data, 0); }   // Should always evaluate to one or two bytes (only one byte is used).
        private static object bin2list(byte[] data, string name) {
            uint key = (uint)bin2int(data);
            object value = Parser.ListLookup(name, key);
            if(value != null) { return value; }
            // A code with no match yields an empty string, not null.
            return string.Empty;
        }

        public static byte[] Type2Bin(string value_type, object value, string name) {
            byte[] data;
            if(value_type == "uint") { data = int2bin(value); }
            else if(value_type == "float") { data = flt2bin(value); }
            else if(value_type == "bool") { data = bool2bin(value); }
            else if(value_type == "list") { data = list2bin(value, name); }
            else { data = new byte[0]; }    // Strings don't convert this way!
            if(BitConverter.IsLittleEndian) {
                List<byte> reversed = new List<byte>();
                reversed.AddRange(data);
                reversed.Reverse();
                data = reversed.ToArray();
            }
            return data;
        }

        /// <summary>
        /// These casts unbox directly, so value must already be a boxed uint, float or bool. A
        /// boxed int, for example, throws InvalidCastException.
        /// </summary>
        private static byte[] int2bin(object value) { return BitConverter.GetBytes((uint)value); }
        private static byte[] flt2bin(object value) { return BitConverter.GetBytes((float)value); }
        private static byte[] bool2bin(object value) { return BitConverter.GetBytes((bool)value); }
        private static byte[] list2bin(object value, string name) {
            object key = Parser.ListLookup(name, value);
            // Here ListLookup maps a value back to its code, and a miss gives zero bytes rather
            // than an error.
            if(key != null) { return int2bin(key); }
            return new byte[0];
        }
    }
}
