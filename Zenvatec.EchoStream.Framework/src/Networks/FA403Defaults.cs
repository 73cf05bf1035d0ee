using System;
using System.Collections.Generic;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
  /// <summary>
  /// Provides a consistent set of defaults for a FA403.
  /// </summary>
  internal sealed class FA403Defaults : NetworkDefaults
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public FA403Defaults()
    {
      // Values for the inherited network level
      this.productModelNumber = "FA403";
      // Ex6040B is the only model in these defaults marked two-way.
      this.isTwoWay = false;

      this.networkResponses.AddRange(new string[] { "fa403-sup",
                                                    "fa403-rpt" });

      this.networkMessages.AddRange(new string[] { "fa403-cfg",
                                                   "fa403-factory",
                                                   "fa403-query",
                                                   "fa403-ping" });

      this.gatewayAck = "fa403-ack";
      this.gatewayNotAck = "fa403-nack";
      // Maps each query to the reply that answers it; a ping is answered by a supervision message,
      // not a report.
      this.queryResponses["fa403-rpt"] = "fa403-rpt";
      this.queryResponses["fa403-query"] = "fa403-rpt";
      this.queryResponses["fa403-ping"] = "fa403-sup";

      // Adds nothing; FA403 keeps an empty status list.
      this.statusFields.AddRange(new string[0]); // None for the FA403

      this.MainConfigOptions.AddRange(new string[] { "fa_scr_on_high",
                                                     "fa_rpt_sig_info",
                                                     "fa_rpt_sig_margin" });
      // Every group is also appended to configOptions, so configOptions is their union in this
      // order; an option added to a group but not appended is missing from it.
      this.configOptions.AddRange(this.MainConfigOptions.ToArray());

      this.TxConfigOptions.AddRange(new string[] { "fa_tx_eol_here",
                                                   "fa_tx_input_no",
                                                   "fa_tx_reed_here",
                                                   "fa_tx_chk_in_rf",
                                                   "fa_scr_low",
                                                   "fa_scr_mid" });
      this.configOptions.AddRange(this.TxConfigOptions.ToArray());

      this.ScreeningConfigOptions.AddRange(new string[] { "fa_scr_high",
                                                          "fa_scr_market" });
      this.configOptions.AddRange(this.ScreeningConfigOptions.ToArray());

      this.ScreeningConfigLocks.AddRange(new string[] { "fa_scr_lock_high_55",
                                                        "fa_scr_lock_high_aa",
                                                        "fa_scr_lock_market_55",
                                                        "fa_scr_lock_market_aa" });
      this.configOptions.AddRange(this.ScreeningConfigLocks.ToArray());

      this.SystemConfigOptions.AddRange(new string[] { "fa_out_fmt",
                                                       "fa_no_ser",
                                                       "fa_redun_sent",
                                                       "fa_scr_on_low",
                                                       "fa_scr_on_mid",
                                                       "fa_unlock_e2",
                                                       "fa_out_retries" });
      this.configOptions.AddRange(this.SystemConfigOptions.ToArray());

      // Every restricted name also sits in one of the groups above; a new restricted option should
      // exist there as well.
      this.RestrictedConfigOptions.AddRange(new string[] { "fa_no_ser",
                                                           "fa_scr_high",
                                                           "fa_scr_market",
                                                           "fa_unlock_e2",
                                                           "fa_scr_on_high" });

      // Address2Count and Count2Address are inverse maps and must be edited in pairs; e.g. address
      // 10 maps to count 2 and count 2 back to address 10.
      this.Address2Count[0] = 1;
      this.Count2Address[1] = 0;
      this.Address2Count[4] = 3;
      this.Count2Address[3] = 4;
      this.Address2Count[10] = 2;
      this.Count2Address[2] = 10;
      this.Address2Count[16] = 4;
      this.Count2Address[4] = 16;
      this.Address2Count[246] = 5;
      this.Count2Address[5] = 246;
      // Yields "msg-class_msg_class", the list name the parser is queried with.
      string fld = "msg_class".Replace("_", "-") + "_msg_class";
      this.Length2Class[6] = (byte)((uint)Parser.ListLookup(fld, "network"));
      this.Length2Class[7] = (byte)((uint)Parser.ListLookup(fld, "security"));
      // Length 8 is the security class of length 7 with the high bit set, e.g. 0x03 becomes 0x83;
      // length 11 does the same for length 10.
      this.Length2Class[8] = (byte)(0x80 | this.Length2Class[7]);
      this.Length2Class[10] = (byte)((uint)Parser.ListLookup(fld, "submeter"));
      this.Length2Class[11] = (byte)(0x80 | this.Length2Class[10]);
    }

    /// <summary>
    /// The index into a FA403 message byte array where the command exists.
    /// </summary>
    public readonly int PositionCommandByte;
    /// <summary>
    /// The index into a FA403 message byte array where the length exists.
    /// </summary>
    public readonly int PositionLengthByte = 1;
    /// <summary>
    /// The bare length of a valid message.
    /// </summary>
    public readonly int BaseMessageLength = 2;
    /// <summary>
    /// The index into a FA403 message byte array where the address exists.
    /// </summary>
    public readonly int PositionAddressByte = 2;
    /// <summary>
    /// The index into a FA403 message byte array where the status byte exists.
    /// </summary>
    public readonly int PositionStatusByte = 6;
    /// <summary>
    /// The system defined configuration options.
    /// </summary>
    public readonly Strings MainConfigOptions = new Strings();
    /// <summary>
    /// The transmission defined configuration options.
    /// </summary>
    public readonly Strings TxConfigOptions = new Strings();
    /// <summary>
    /// The screening defined configuration options.
    /// </summary>
    public readonly Strings ScreeningConfigOptions = new Strings();
    /// <summary>
    /// The screening defined configuration lock options.
    /// </summary>
    public readonly Strings ScreeningConfigLocks = new Strings();
    /// <summary>
    /// The defined configuration options.
    /// </summary>
    public readonly Strings SystemConfigOptions = new Strings();
    /// <summary>
    /// Map of transmission addresses to targets.
    /// </summary>
    public readonly Dictionary<byte, byte> Address2Count = new Dictionary<byte, byte>();
    /// <summary>
    /// Map of targets to transmission addresses.
    /// </summary>
    public readonly Dictionary<byte, byte> Count2Address = new Dictionary<byte, byte>();
    /// <summary>
    /// Map of command classes to lengths (with and without data).
    /// </summary>
    public readonly Dictionary<byte, byte> Length2Class = new Dictionary<byte, byte>();
  }
}
