/*
 * Encodes and decodes the proxy's framed binary messages. Each frame has a seven-byte header: a
 * big-endian 16-bit total length, one action byte, a big-endian 16-bit connection id and a
 * big-endian 16-bit service id. Up to 1024 data bytes follow the header. Prepare builds a frame
 * from these parts and Parse reads one back. Parse reports a malformed frame through the TooShort
 * and BadLength actions and throws only when offset and count fall outside the buffer.
 */
using System;
using System.Text;

namespace Zenvatec.DataLogger.EzIpClient
{
    static class ProxyMessages
    {
        /// <summary>
        /// The byte values are fixed by the wire format. Parse casts the action byte directly, so a
        /// byte matching none of these members comes through as an unnamed enum value.
        /// </summary>
        public enum Actions
        {
           // Inbound messages
            Relay = 0,     // Data to Passthru Ports clients
            Open = 1,      // Open Passthru Port 
            Close = 2,     // Close Passthru Port 

           // Spontaneous messages
            Ping = 3,         // Inbound to Proxy or service, Header only
            PingBack = 4,     // Outbound to Proxy or service, Header only
            ClientDropped = 5,// Passthru Port client has dropped
            CheckIn = 6,      // Device data has changed (Triggers a Device Check-in, Just Header From Device)
            Reset = 7,        // Ask Client to reset

           // Error messages
            BadLength = 253,  // Received message header and lengh do not agree
            TooShort = 254,   // Message is too short to process

            None = 255        // No action (error state)
        }


	    /// <summary>
	    /// The length field counts the header as well, so the smallest legal frame is 7 bytes and
	    /// the largest is 1031.
	    /// </summary>
	    public static readonly ushort PrefixLength = 7;     // Length + Action + ConnectionId + ServiceId = 7 bytes
        public static readonly ushort MaxLength    = 1031;  // 7 + 1024
        public static readonly ushort MaxData      = 1024;  // Maximum message data length

        /// <summary>
        /// Decodes only the first frame in the range and ignores any bytes past its length; a
        /// caller can get the frame size as data.Length + PrefixLength. Example: bytes 00 0A 01 00
        /// 05 00 02 followed by three data bytes give length 10, action Open, connectionId 5,
        /// serviceId 2 and a three-byte data array.
        /// </summary>
        public static Actions Parse(byte[] message, int offset, int count, out ushort connectionId, out ushort serviceId, out byte[] data)
        {
            ushort idx = 0;
            // The out values are set first, so early returns leave zeros and an empty array; a
            // TooShort found after the header still keeps the ids already read.
            connectionId = 0;
            serviceId = 0;
            data = new byte[0];

            if(offset >= message.Length)
            {
                throw new ArgumentOutOfRangeException("Offset is beyond end of message!");
            }

            if(offset + count > message.Length)
            {
                throw new ArgumentException("Offset plus count is beyond end of message!");
            }

            // This check comes before the header copy, because fewer than 7 bytes cannot hold a
            // header.
            if(count < PrefixLength)
            {
                return Actions.TooShort;
            }

            byte[] header = new byte[PrefixLength];

            Array.Copy(message, offset, header, 0, PrefixLength);

            // Wire values are big-endian, so on a little-endian host the two bytes are swapped in
            // the header copy before BitConverter reads them.
            if(BitConverter.IsLittleEndian)
            {
                byte tmp = header[idx];
                header[idx] = header[idx + 1];
                header[idx + 1] = tmp;
            }

            ushort length = BitConverter.ToUInt16(header, idx);
            idx += 2;

            if(length < PrefixLength || length > MaxLength)
            {
                return Actions.BadLength;
            }

            Actions action = (Actions)header[idx++];

            if(BitConverter.IsLittleEndian)
            {
                byte tmp = header[idx];
                header[idx] = header[idx + 1];
                header[idx + 1] = tmp;
            }

            connectionId = BitConverter.ToUInt16(header, idx);
            idx += 2;

            if(BitConverter.IsLittleEndian)
            {
                byte tmp = header[idx];
                header[idx] = header[idx + 1];
                header[idx + 1] = tmp;
            }

            serviceId = BitConverter.ToUInt16(header, idx);
            idx += 2;

            // A count of at least the length means the whole payload lies inside the given range.
            if(count < length)
            {
                return Actions.TooShort;
            }

            data = new byte[length - PrefixLength];
            Array.Copy(message, offset + idx, data, 0, data.Length);

            return action;
        }

        public static byte[] Prepare(Actions action)
        {
            return Prepare(action, 0, 0, new byte[0], 0);
        }

        public static byte[] Prepare(Actions action, ushort connectionId)
        {
            return Prepare(action, connectionId, 0, new byte[0], 0);
        }

        public static byte[] Prepare(Actions action, ushort connectionId, ushort serviceId)
        {
            return Prepare(action, connectionId, serviceId, new byte[0], 0);
        }

        /// <summary>
        /// count is clamped first to data.Length and then to 1024, and anything beyond is dropped
        /// without notice. Example: 2000 data bytes with count 2000 give length 7 + 1024 = 1031,
        /// and only the first 1024 bytes are copied.
        /// </summary>
        public static byte[] Prepare(Actions action, ushort connectionId, ushort serviceId, byte[] data, int count)
        {
            ushort idx = 0;
            ushort length = PrefixLength;

            if(data.Length < count)
            {
                count = data.Length;
            }

            if(count > MaxLength - PrefixLength)
            {
                length += (ushort)(MaxLength - PrefixLength);
            }
            else
            {
                length += (ushort)count;
            }

            byte[] message = new byte[length];
            byte[] tmp = BitConverter.GetBytes(length);

            // GetBytes returns the bytes in host order, so the index choice writes the high byte
            // first on either kind of host, which is the order Parse expects.
            message[idx++] = BitConverter.IsLittleEndian ? tmp[tmp.Length - 1] : tmp[tmp.Length - 2];
            message[idx++] = BitConverter.IsLittleEndian ? tmp[tmp.Length - 2] : tmp[tmp.Length - 1];
            message[idx++] = (byte)action;

            tmp = BitConverter.GetBytes(connectionId);

            message[idx++] = BitConverter.IsLittleEndian ? tmp[tmp.Length - 1] : tmp[tmp.Length - 2];
            message[idx++] = BitConverter.IsLittleEndian ? tmp[tmp.Length - 2] : tmp[tmp.Length - 1];

            tmp = BitConverter.GetBytes(serviceId);

            message[idx++] = BitConverter.IsLittleEndian ? tmp[tmp.Length - 1] : tmp[tmp.Length - 2];
            message[idx++] = BitConverter.IsLittleEndian ? tmp[tmp.Length - 2] : tmp[tmp.Length - 1];

            Array.Copy(data, 0, message, idx, length - PrefixLength);

            return message;
        }
    }
}
