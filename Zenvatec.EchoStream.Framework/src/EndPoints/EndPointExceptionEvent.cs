/*
 * Delegate signature for handlers told of an exception raised for a given EndPoint.
 */
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
    public delegate void EndPointExceptionEvent(EndPoint endpoint, System.Exception exc);
}
