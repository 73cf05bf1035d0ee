/*
 * Fills the name lists that describe an Ex4000 gateway, appending to the entries the
 * NetworkDefaults constructor has already added, such as mux-rpt and mux-cfg. Option names are
 * first placed in their timing, RF and other category lists. Each category is then copied into
 * configOptions, so configOptions ends up holding every option in category order, followed by mids
 * and nid.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
  /// <summary>
  /// Provides a consistent set of defaults for a Ex4000.
  /// </summary>
  internal sealed class Ex4000Defaults : NetworkDefaults
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public Ex4000Defaults()
    {
      this.productModelNumber = "Ex4000";
      this.isTwoWay = false;

      this.networkResponses.AddRange(new string[] { "arb-sup",
                                                    "sec-sup",
                                                    "ex4000-rpt" });

      this.networkMessages.AddRange(new string[] { "ex4000-cfg" });

      this.statusFields.AddRange(new string[] { "jam",
                                                "tamper",
                                                "reset" });

      this.timingConfigOptions.AddRange(new string[] { "chk_in_ser" });

      // ToArray copies the list as it stands at this point, so a category must be complete before
      // it is appended here.
      this.configOptions.AddRange(this.timingConfigOptions.ToArray());

      this.rfConfigOptions.AddRange(new string[] { "redun_time",
                                                   "sig_min",
                                                   "sign_on_min" });

      this.configOptions.AddRange(this.rfConfigOptions.ToArray());

      this.otherConfigOptions.AddRange(new string[] { "out_fmt",
                                                      "no_acks" });

      this.configOptions.AddRange(this.otherConfigOptions.ToArray());

      this.configOptions.AddRange(new string[] { "mids",
                                                 "nid" });
    }
  }
}
