/*
 * Gives DeviceWebClient trace hooks to call around each request, response and relay step, plus two
 * helpers that render ports and bytes as text. The hook bodies are empty, so calling them has no
 * effect. LogResponseBody hands back the stream it was given, and sendRequest and handleException
 * read the response body from that returned stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Zenvatec.DataLogger.EzIpClient
{
    /// <summary>
    /// Provides the tracing hooks for requests, responses and relay traffic.
    /// </summary>
    internal static class Tracing
    {
        public static void Log(string entry, params object[] arg)
        {
        }

        public static void LogRaw(string entry)
        {
        }

        public static void LogRequest(HttpWebRequest request)
        {
        }

        public static void LogRequest(string request)
        {
        }

        public static void LogRequestBody(object requestObject, Type requestType)
        {
        }

        public static void LogResponse(HttpWebResponse response)
        {
        }

        public static void LogResponse(string response)
        {
        }

        /// <summary>
        /// Callers read and close the stream this returns rather than the one they passed in, so
        /// whatever is returned must still yield the whole response body.
        /// </summary>
        public static Stream LogResponseBody(Stream stream)
        {
            return stream;
        }

        public static string FormatPorts(List<ushort> ports)
        {
            string formatted = string.Empty;
            foreach (ushort port in ports)
            {
                // Each port is followed by a space, so ports 80 and 443 give "80 443 " with a
                // trailing space, and an empty list gives an empty string.
                formatted = formatted + port.ToString() + " ";
            }

            return formatted;
        }

        public static string FormatHex(byte[] data, int count)
        {
            return FormatHex(data, 0, count);
        }

        public static string FormatHex(byte[] data, int offset, int count)
        {
            string formatted = string.Empty;
            // The end is clipped to the array length, so a count that runs past the data formats
            // only the bytes that exist; offset 2 and count 10 on a 5-byte array format bytes 2 to
            // 4.
            int end = offset + count;
            if (end > data.Length)
                end = data.Length;

            for (int index = offset; index < end; index++)
            {
                // Each byte becomes two uppercase hex digits and a space, so the value 10 gives
                // "0A ".
                formatted = formatted + data[index].ToString("X2") + " ";
            }

            return formatted;
        }

        public static void LogRelayMessage(ProxyClient proxy, bool isSending, byte[] message, int offset, int length)
        {
        }

        public static void LogLocalState(ProxyClient proxy, bool isOpening, ushort connectionId, ushort serviceId)
        {
        }

        public static void LogListenState(ProxyClient proxy, bool isOpening, ushort listenId, ushort serviceId)
        {
        }

        public static void LogLocalTransfer(ProxyClient proxy, bool isSending, ushort connectionId, ushort serviceId, byte[] data, int length)
        {
        }

        public static void LogRelayEvent(ProxyClient proxy, ProxyLogEntry entry)
        {
        }
    }
}
