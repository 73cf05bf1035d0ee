/*
 * Bit-level buffer, most significant bit first, for reading and building fields that are not
 * byte-aligned. The String setter loads bytes and resets the read cursor. GetNext reads fields
 * forward from that cursor, Append adds right-aligned fields to the end, and the String getter
 * packs all bits back into bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvatec.EchoStream.Framework.Support {
    internal sealed class BitString {
        // Member Variables
        private List<bool> bits;
        private int bitPos;

        // Constructors
        public BitString() {
            bits = new List<bool>();
            bitPos = 0;
        }

        // Properties
        public byte[] String {
            get {
                List<byte> data = new List<byte>();
                byte b = 0x00;
                int bit;
                for(bit=0; bit<bits.Count; bit++) {
                    b <<= 1;
                    if(bits[bit]) { b |= 0x01; }
                    if(bit % 8 == 7) {
                        data.Add(b);
                        b = 0x00;
                    }
                }
                // After the loop, bit equals Count, so stepping back gives the last index. If that
                // index does not end a byte, the partial byte is shifted left so the padding zeros
                // sit in its low bits. For example, 10 bits end at index 9, and 9 % 8 = 1, so b
                // shifts by 6. With no bits, a single zero byte is returned.
                bit--;
                if(bit % 8 != 7) {
                    b <<= 7 - bit % 8;
                    data.Add(b);
                }
                return data.ToArray();
            }
            set {
                bits = new List<bool>();
                foreach(byte b in value) {
                    for(int i=0; i<8; i++) {
                        bits.Add((b << i & 0x80) > 0);
                    }
                }
                bitPos = 0;
            }
        }
        public int BitPos { get { return bitPos; } }

        // Methods
        public byte[] GetNext(int bitCount) { return GetNext(bitCount, null); }
        public byte[] GetNext(int bitCount, int? start) {
            if(start.HasValue) { bitPos = (int)start; }
            if(bitPos >= bits.Count) { return new byte[0]; }
            // A request past the end is clipped, and a cursor at or past the end gives an empty
            // array.
            if(bitCount > bits.Count - bitPos) { bitCount = bits.Count - bitPos; }
            List<byte> data = new List<byte>();
            byte b = 0x00;
            // Output bytes are emitted when i reaches a multiple of 8, so the first byte holds the
            // leftover high bits right-aligned. For example, 12 bits give 4 bits in byte 0, then 8
            // bits in byte 1.
            for(int i=bitCount-1; i>-1; i--) {
                b <<= 1;
                if(bits[bitPos]) { b |= 0x01; }
                bitPos++;
                if(i % 8 == 0) {
                    data.Add(b);
                    b = 0x00;
                }
            }
            return data.ToArray();
        }
        public void Append(int bitCount, byte[] data) {
            // Only the low bitCount bits of data are taken, so this value counts the leading bits
            // to skip. If bitCount exceeds the bits supplied, the shortfall is prepended as zeros.
            // For example, Append(10, one byte) adds two false bits and then all 8 bits of the
            // byte.
            int bitPos = 8 * data.Length - bitCount;
            if(bitPos < 0) {
                for(int j=bitPos; j<0; j++) { bits.Add(false); }
                bitPos = 0;
                bitCount = 8 * data.Length;
            }
            int pos = bitPos / 8;
            int j2 = bitPos % 8;  // j is a bit position within byte pos of data.
            for(int i=0; i<bitCount; i++) { // i is the number of bits to copy.
                bits.Add((data[pos] << j2 & 0x80) > 0);
                j2++;
                if(j2 > 7) { j2 = 0; pos++; }
            }
        }
    }
}
