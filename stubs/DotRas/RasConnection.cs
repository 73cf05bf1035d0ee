// Stand-in for DotRas's RasConnection (the machine's active RAS connections): the links that RasDialer
// brought up in this process, kept in memory until hung up.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;

namespace DotRas
{
    /// <summary>The protocols whose projection a connection reports; only IP here.</summary>
    public enum RasProjectionType
    {
        IP
    }

    /// <summary>The IP projection of a connection.</summary>
    public sealed class RasIPInfo
    {
        internal RasIPInfo(IPAddress serverIPAddress)
        {
            ServerIPAddress = serverIPAddress;
        }

        /// <summary>The far end's address.</summary>
        public IPAddress ServerIPAddress { get; }
    }

    /// <summary>An active dial-up connection.</summary>
    public sealed class RasConnection
    {
        private static readonly List<RasConnection> active = new List<RasConnection>();
        private readonly RasIPInfo ipInfo;

        internal RasConnection(RasHandle handle, string entryName, IPAddress serverIPAddress)
        {
            Handle = handle;
            EntryName = entryName;
            ipInfo = new RasIPInfo(serverIPAddress);
        }

        public RasHandle Handle { get; }

        public string EntryName { get; }

        public static ReadOnlyCollection<RasConnection> GetActiveConnections()
        {
            lock (active) return new List<RasConnection>(active).AsReadOnly();
        }

        /// <summary>The projection of that protocol (a RasIPInfo for IP).</summary>
        public object GetProjectionInfo(RasProjectionType projectionType)
        {
            return ipInfo;
        }

        /// <summary>Ends the connection.</summary>
        public void HangUp()
        {
            lock (active) active.Remove(this);
        }

        internal static void Add(RasConnection connection)
        {
            lock (active) active.Add(connection);
        }
    }
}
