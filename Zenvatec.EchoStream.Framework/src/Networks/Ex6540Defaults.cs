/*
 * Fills the name lists that describe an Ex6540 gateway, appending to the entries the
 * NetworkDefaults constructor adds. It is one-way and has the same RF list as the Ex6040B, but
 * only chk_in_ser and link_sup for timing and no no_rf_sup option. Each category list is filled
 * first and then copied into configOptions, so the combined list keeps timing, RF, other order and
 * ends with mids and nid.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
  /// <summary>
  /// Provides a consistent set of defaults for a Ex6540.
  /// </summary>
  internal sealed class Ex6540Defaults : NetworkDefaults
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public Ex6540Defaults()
    {
      this.productModelNumber = "Ex6540";
      this.isTwoWay = false;

      this.networkResponses.AddRange(new string[] { "arb-sup",
                                                    "sec-sup",
                                                    "ex6540-rpt" });

      // ProbeGateway reports Ex6540 when an ex6540-rpt answers its ex4000-cfg report request and
      // carries out_fmt equal to fa403.
      this.networkMessages.AddRange(new string[] { "ex6540-cfg" });

      this.statusFields.AddRange(new string[] { "jam",
                                                "tamper",
                                                "reset",
                                                "link_fail" });

      this.timingConfigOptions.AddRange(new string[] { "chk_in_ser",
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
                                                      "no_acks" });

      this.configOptions.AddRange(this.otherConfigOptions.ToArray());

      this.configOptions.AddRange(new string[] { "mids",
                                                 "nid" });
    }
  }
}
