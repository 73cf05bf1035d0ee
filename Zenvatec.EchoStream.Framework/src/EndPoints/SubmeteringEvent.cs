using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
    // Delegates
    public delegate void SubmeteringEvent(Submetering submetering, SubmeteringEventInfo evt);
}
