/*
 * Fills the name lists that describe an Ex6040B gateway on top of what the NetworkDefaults
 * constructor adds. Compared with the Ex4000 set, it marks the gateway two-way, adds a link_fail
 * status and lists extra timing, RF and supervision options. Each category list is filled and then
 * appended to configOptions, which ends up as timing, RF and other options in that order, followed
 * by mids and nid.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
  /// <summary>
  /// Provides a consistent set of defaults for a Ex6040B.
  /// </summary>
  internal sealed class Ex6040BDefaults : NetworkDefaults
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public Ex6040BDefaults()
    {
      // Values for the inherited network level
      this.productModelNumber = "Ex6040B";
      this.isTwoWay = true;

      // No ProbeGateway path matches ex6040b-rpt; a probe reports Ex6040B when an ex6540-rpt
      // arrives whose out_fmt is not fa403.
      this.networkResponses.AddRange(new string[] { "arb-sup",
                                                    "sec-sup",
                                                    "ex6040b-rpt" });

      this.networkMessages.AddRange(new string[] { "ex6040b-cfg" });

      this.statusFields.AddRange(new string[] { "jam",
                                                "tamper",
                                                "reset",
                                                "link_fail" });

      this.timingConfigOptions.AddRange(new string[] { "chk_in_ser",
                                                       "chk_in_rf",
                                                       "link_sup" });

      this.configOptions.AddRange(this.timingConfigOptions.ToArray());

      this.rfConfigOptions.AddRange(new string[] { "redun_time",
                                                   "rssi_sup",
                                                   "sig_min",
                                                   "sign_on_min",
                                                   "maint_min" });

      this.configOptions.AddRange(this.rfConfigOptions.ToArray());

      this.otherConfigOptions.AddRange(new string[] { "out_fmt",
                                                      "no_ser_sup",
                                                      "no_rf_sup",
                                                      "no_acks" });

      this.configOptions.AddRange(this.otherConfigOptions.ToArray());

      // mids and nid go only into configOptions, not into any category list.
      this.configOptions.AddRange(new string[] { "mids",
                                                 "nid" });
    }
  }
}
