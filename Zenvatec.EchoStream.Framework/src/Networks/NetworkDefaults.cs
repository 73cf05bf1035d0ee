using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
  /// <summary>
  /// Provides a consistent set of defaults for a network.
  /// 
  /// NOTE: Any value that is accessed by the module should only be in the
  /// default objects and not defined at the driver level. Try to maintain
  /// a clean inheritance order, starting with the base, then into the listed
  /// modules. The very last one should be the networks name or a quick model
  /// frag reference.
  /// </summary>
  internal class NetworkDefaults : GatewayDefaults
  {
    /// <summary>
    /// Set by each derived constructor; null on the base class.
    /// </summary>
    protected string productModelNumber;

    /// <summary>
    /// Returns the model product number (usually) for the gateway.
    /// </summary>
    public string ProductModelNumber { get { return productModelNumber; } }

    #region -- Gateway Defaults --

    /// <summary>
    /// Returns a suggested time per unit which a caller should wait for any communication to finish over RF.
    /// </summary>
    public int RfTimeout { get { return 1250; } }

    /// <summary>
    /// Indicates the number of market ids an gateway will have.
    /// </summary>
    public int MarketIdCount { get { return 5; } }

    /// <summary>
    /// Indicates the number of retries a network will perform.
    /// </summary>
    public int NetworkRetries { get { return 2; } }

    /// <summary>
    /// Returns the set of network responses this gateway understands.
    /// </summary>
    public Strings NetworkResponses { get { return networkResponses; } }

    /// <summary>
    /// Returns the set of network messages this gateway understands.
    /// </summary>
    public Strings NetworkMessages { get { return networkMessages; } }

    /// <summary>
    /// Returns the set of valid info fields for this gateway.
    /// </summary>
    public Strings InfoFields { get { return infoFields; } }

    /// <summary>
    /// Returns the set of valid static info fields for this device.
    /// </summary>
    public Strings StaticInfoFields { get { return staticInfoFields; } }

    /// <summary>
    /// Returns the set of valid status configuration values for this device.
    /// </summary>
    public Strings StatusFields { get { return statusFields; } }

    /// <summary>
    /// Returns the set of valid configuration values for this device.
    /// </summary>
    public Strings ConfigOptions { get { return configOptions; } }

    /// <summary>
    /// Returns the set of valid timing configuration values for this device, if any.
    /// </summary>
    public Strings TimingConfigOptions { get { return timingConfigOptions; } }

    /// <summary>
    /// Returns the set of valid RF configuration values for this device, if any.
    /// </summary>
    public Strings RfConfigOptions { get { return rfConfigOptions; } }

    /// <summary>
    /// Returns the set of other configuration values for this device, if any.
    /// </summary>
    public Strings OtherConfigOptions { get { return otherConfigOptions; } }

    /// <summary>
    /// Returns the set of restricted configuration values for this device.
    /// </summary>
    public readonly Strings RestrictedConfigOptions = new Strings();
    
    #endregion

    #region -- Definition Section --

    protected Strings networkResponses = new Strings();
    protected Strings networkMessages = new Strings();
    protected Strings infoFields = new Strings();
    /// <summary>
    /// Private, unlike its siblings; derived classes reach it only through StaticInfoFields.
    /// </summary>
    private Strings staticInfoFields = new Strings();
    protected Strings statusFields = new Strings();
    protected Strings configOptions = new Strings();
    protected Strings timingConfigOptions = new Strings();
    protected Strings rfConfigOptions = new Strings();
    protected Strings otherConfigOptions = new Strings();

    /// <summary>
    /// Constructor
    /// </summary>
    public NetworkDefaults()
    { 
      this.staticInfoFields.AddRange(new string[] { "name",
                                                    "loc",
                                                    "notes" });

      this.networkResponses.AddRange(new string[] { "mux-rpt" });  // Most are setup at a lower level

      this.networkMessages.AddRange(new string[] { "mux-cfg" });  // Most are setup at a lower level

      // The static fields are copied into infoFields before the dynamic ones, so they must be
      // filled first, as here.
      this.infoFields.AddRange(this.staticInfoFields.ToArray());
      this.infoFields.AddRange(new string[] { "msg_cnt",
                                              "last_check_in",
                                              "sup_msg" });
    }
    #endregion
  }
}
