using Zenvatec.EchoStream.Framework.Drivers;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
  /// <summary>
  /// Object used to provide specific information about the gateway related events, 
  /// including: whether they succeded and any message related to it.
  /// </summary>
  public sealed class GatewayEventInfo : BasicStatusInfo
  {
    /// <summary>
    /// Value indicating the type of callback this is from the set
    /// of send, receive, or access and the subtype to indicate exactly
    /// what method this is called from.
    /// </summary>
    public string Type { get { return (string)this["type"]; } }

    /// <summary>
    /// Friendly result that should be suitable as a status type message or
    /// display.
    /// </summary>
    public string Result { get { return (string)this["result"]; } }

    /// <summary>
    /// If a messages (specific) or operation (const) was exectued
    /// successfully.
    /// </summary>
    public bool? Success { get { return (bool?)this["success"]; } }

    /// <summary>
    /// The message's unique identifier (if any) from the device's
    /// device property.
    /// </summary>
    public uint? UniqueId { get { return (uint?)this["uid"]; } }

    /// <summary>
    /// The message, if applicable, that was sent, received, or accessed.
    /// </summary>
    public Messages.Message Message { get { return (Messages.Message)this["message"]; } }

    /// <summary>
    /// Additional notes, providing detail as to the unknown states and
    /// significant values.
    /// </summary>
    public string Notes { get { return (string)this["notes"]; } }
  }
}
