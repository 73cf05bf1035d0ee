using System;

namespace Zenvatec.TapWatch.Connectivity
{
    /// <summary>
    /// Tells its listeners when the link to a data logger comes up and goes down.
    /// </summary>
    public static class ConnectionWatcher
    {
        public static event EventHandler<EventArgs> Connected;
        public static event EventHandler<EventArgs> Disconnected;

        internal static void RaiseConnected()
        {
            if (Connected != null) Connected(null, EventArgs.Empty);
        }

        internal static void RaiseDisconnected()
        {
            if (Disconnected != null) Disconnected(null, EventArgs.Empty);
        }
    }
}
