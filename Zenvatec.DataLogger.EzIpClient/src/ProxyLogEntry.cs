/*
 * Records a log action, the ports it concerns and a message, which start empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace Zenvatec.DataLogger.EzIpClient
{
    public class ProxyLogEntry
    {
        public ProxyLogActions Action;
        public List<ushort> Ports = new List<ushort>();
        public string Message = String.Empty;
        public ProxyLogEntry() { }
    }
}
