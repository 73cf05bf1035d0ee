using System;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
    // Delegates (This is required, because the EventHandler won't work with a custom set of params.  It really just takes an EventArgs.)
    public delegate void SecurityEvent(Security security, SecurityEventInfo evt);
}
