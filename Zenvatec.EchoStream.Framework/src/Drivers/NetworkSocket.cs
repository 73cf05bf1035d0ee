/*
 * Implements the TCP transport. openData resolves the configured device into an IPv4 endpoint and
 * connects, then switches the socket to non-blocking mode so readData and writeData can poll
 * against their timeouts. IsReady reports whether a connected socket is held, and closeData
 * releases that socket and clears the field, which Driver's Open relies on when reopening.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;

using Zenvatec.EchoStream.Framework.Messages;

namespace Zenvatec.EchoStream.Framework.Drivers
{
    public class NetworkSocket : Driver
    {
        private NetworkSocketDefaults defaults;
        internal int defaultPort; // Used by MultiplexerSocket

        private Socket connection;

        // Create an open socket from a known good one
        public NetworkSocket(Socket socket)
        {
            connection = socket;
            if (!this.IsReady) { throw new NetworkOpenException("Given socket is not ready!"); }
        }
        public NetworkSocket()
        {
            defaults = new NetworkSocketDefaults();
            defaultPort = defaults.DefaultPort;
        }

        public override bool IsReady { get { return connection != null && connection.Connected; } }

        protected override void openData()
        {
            try
            {
                string deviceIp = (string)data["device"];
                int port;
                if (deviceIp.Contains(":"))
                {
                    port = Convert.ToInt32(deviceIp.Split(':')[1]);
                    deviceIp = deviceIp.Split(':')[0];
                }
                else if (defaultPort != 0) { port = defaultPort; }
                else { throw new NetworkOpenException("No port number given!"); }
                IPAddress ipAddress = null;
                if (!IPAddress.TryParse(deviceIp, out ipAddress))
                {
                    // Names that are not literal addresses go through DNS, and the first IPv4
                    // result is kept because the socket is created for InterNetwork only.
                    foreach (IPAddress address in Dns.GetHostAddresses(deviceIp))
                    {
                        if (address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            ipAddress = address;
                            break;
                        }
                    }
                    if (ipAddress == null) { throw new NetworkOpenException(string.Format("No IP address found for host '{0}'!", deviceIp)); }
                }
                IPEndPoint endpoint = new IPEndPoint(ipAddress, port);
                connection = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                connection.Connect(endpoint);
                // Connect blocks; the socket becomes non-blocking only after it is connected.
                connection.Blocking = false;
            }
            catch (Exception oops)
            {
                // Any failure, including a null device or a bad port number, closes the half-built
                // socket and is rethrown as a NetworkOpenException that carries the settings.
                Close();
                throw new NetworkOpenException(oops.Message + "; Invalid configuration!", data);
            }
        }
        protected override void closeData()
        {
            if (connection != null) { connection.Close(); }
            connection = null;
        }
        protected override void flushData()
        {
            // Discards whatever is queued by reading it into a throwaway buffer.
            if (connection.Available > 0) { connection.Receive(new byte[connection.Available]); }
        }

        protected override byte[] readData(int length, double timeout)
        {
            int count;
            int available;
            List<byte> returning = new List<byte>();
            // The deadline uses the timeout truncated to whole milliseconds.
            DateTime checkTime = System.DateTime.Now.AddMilliseconds((int)timeout);
            do
            {
                try
                {
                    available = connection != null ? connection.Available : 0;
                    // A nonzero length caps each receive at the bytes still wanted; a length of 0
                    // means take whatever is queued.
                    if (length != 0 && length < available) { available = length; }
                    if (available > 0)
                    {
                        byte[] data = new byte[available];
                        count = connection.Receive(data, available, SocketFlags.None);
                        length -= count;
                        returning.AddRange(data);
                    }
                }
                catch (SocketException oops)
                {
                    throw new NetworkReadException("Read from network socket failed! " + oops.Message, data);
                }
            } while (DateTime.Now < checkTime && length > 0);
            return returning.ToArray();
        }

        protected override void writeData(byte[] str, double timeout)
        {
            int count;
            int writtenTotal = 0;
            DateTime checkTime = System.DateTime.Now.AddMilliseconds(timeout);
            do
            {
                try
                {
                    count = connection.Send(str, writtenTotal, str.Length - writtenTotal, SocketFlags.None);
                    writtenTotal += count;
                }
                catch (SocketException oops)
                {
                    throw new NetworkWriteException("Write to network socket failed! " + oops.Message, data);
                }
            } while ((System.DateTime.Now < checkTime) && (writtenTotal < str.Length));
            if (writtenTotal < str.Length)
            {
                throw new NetworkWriteException(string.Format("Incomplete write! Only wrote {0} of {1} bytes!", writtenTotal, str.Length), data);
            }
        }
    }
}
