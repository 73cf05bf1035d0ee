/*
 * Holds a TCP client and its stream together; both stay null until assigned.
 */
using System.Net.Sockets;
using System.IO;

namespace Zenvatec.DataLogger.EzIpClient
{
    class ProxyClientConnection
    {
        public TcpClient Connection;
        public Stream Stream;

        public ProxyClientConnection()
        {

        }
    }
}
