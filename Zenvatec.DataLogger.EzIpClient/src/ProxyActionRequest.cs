/*
 * Pairs a port number with a proxy action, which stays None until set.
 */
using System;


namespace Zenvatec.DataLogger.EzIpClient
{
    class ProxyActionRequest
    {
        public ushort Port;
        public ProxyMessages.Actions Action = ProxyMessages.Actions.None;

        public ProxyActionRequest() { }
    }
}
