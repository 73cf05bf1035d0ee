/*
 * Message keeps a packed byte frame and a dictionary of decoded fields in step with each other,
 * and does the work only when something has changed. Assigning String or CommandName decodes the
 * bytes through Parser, but only when the byte hash differs from the last one recorded. Reading
 * String, or calling Check, re-encodes the fields only when Signature no longer matches the value
 * stored after the last decode or encode. The typed properties read and write dictionary entries
 * under fixed keys. Static helpers set and verify a frame's length byte and checksum, and detect
 * repeated messages per source unique id within a time window.
 */
namespace Zenvatec.EchoStream.Framework.Messages;

using Zenvatec.EchoStream.Framework.Support;
using System;
using System.Collections.Generic;

public sealed class Message : BasicDictionary<string>
{
    /// <summary>
    /// Parser hash of the bytes as of the last decode or encode; decodeMessage skips work while the
    /// current bytes still hash to this value.
    /// </summary>
    private string messageHash;

    /// <summary>
    /// Signature recorded at the last decode or encode; encodeMessage compares against it to tell
    /// whether fields were edited since.
    /// </summary>
    private string dataHash;

    private string commandName;
    /// <summary>
    /// Packed frame bytes; they lag behind field edits until encodeMessage runs.
    /// </summary>
    private byte[] message;
    private string status;
    private DateTime lastChanged;
    private bool unparsed;
    private string errorMessage;

    /// <summary>
    /// Each property below stores its value in the field dictionary under the quoted key and
    /// unboxes it on read, so a value stored there with a different type makes the getter throw
    /// InvalidCastException.
    /// </summary>
    public bool? IsAlarmA { get { return (bool?)this["alarm_a"]; } set { this["alarm_a"] = value; } }
    public bool? IsAlarmB { get { return (bool?)this["alarm_b"]; } set { this["alarm_b"] = value; } }
    public bool? IsAlarmC { get { return (bool?)this["alarm_c"]; } set { this["alarm_c"] = value; } }
    public bool? IsAlarmD { get { return (bool?)this["alarm_d"]; } set { this["alarm_d"] = value; } }
    public bool? IsAlarmReed { get { return (bool?)this["alarm_reed"]; } set { this["alarm_reed"] = value; } }
    public float? AnalogChannelOne { get { return (float?)this["ana_ch1"]; } set { this["ana_ch1"] = value; } }
    public float? AnalogChannelTwo { get { return (float?)this["ana_ch2"]; } set { this["ana_ch2"] = value; } }
    public float? AnalogSensorDeltaThreshold { get { return (float?)this["ana_delta_trig"]; } set { this["ana_delta_trig"] = value; } }
    public string AnalogSensorDataFormat { get { return (string)this["ana_format"]; } set { this["ana_format"] = value; } }
    public bool? HasApplicationId { get { return (bool?)this["app_id_here"]; } set { this["app_id_here"] = value; } }
    public uint? ApplicationId { get { return (uint?)this["app_id"]; } set { this["app_id"] = value; } }
    public bool? HasApplicationTimedOut { get { return (bool?)this["app_timeout"]; } set { this["app_timeout"] = value; } }
    public uint? CheckInSerialInterval { get { return (uint?)this["chk_in_ser"]; } set { this["chk_in_ser"] = value; } }
    public uint? CheckInRfInterval { get { return (uint?)this["chk_in_rf"]; } set { this["chk_in_rf"] = value; } }
    internal bool? IsConfigDeviceAck { get { return (bool?)this["cfg_ack"]; } set { this["cfg_ack"] = value; } }
    internal string ConfigAction { get { return (string)this["cfg_action"]; } set { this["cfg_action"] = value; } }
    public bool? IsCleaningNeeded { get { return (bool?)this["clean_me"]; } set { this["clean_me"] = value; } }
    public string Command { get { return (string)this["cmd"]; } set { this["cmd"] = value; } }
    public bool? HasChannelOneChanged { get { return (bool?)this["delta_ch1"]; } set { this["delta_ch1"] = value; } }
    public bool? HasChannelTwoChanged { get { return (bool?)this["delta_ch2"]; } set { this["delta_ch2"] = value; } }
    public bool? HasTemperatureInternalChanged { get { return (bool?)this["delta_temp_int"]; } set { this["delta_temp_int"] = value; } }
    public bool? HasTemperatureExternalChanged { get { return (bool?)this["delta_temp_ext"]; } set { this["delta_temp_ext"] = value; } }
    public bool? HasHumidityInternalChanged { get { return (bool?)this["delta_hum_int"]; } set { this["delta_hum_int"] = value; } }
    public bool? HasHumidityExternalChanged { get { return (bool?)this["delta_hum_ext"]; } set { this["delta_hum_ext"] = value; } }
    public bool? HasAccumulatorCounted { get { return (bool?)this["delta_count"]; } set { this["delta_count"] = value; } }
    public string DestinationRadio { get { return (string)this["dst_radio"]; } set { this["dst_radio"] = value; } }
    public uint? DestinationUniqueId { get { return (uint?)this["dst_uid"]; } set { this["dst_uid"] = value; } }
    public float? EnvironmentalSensorDeltaThreshold { get { return (float?)this["env_delta_trig"]; } set { this["env_delta_trig"] = value; } }
    public bool? IsEndOfLineTampered { get { return (bool?)this["eol_tamper"]; } set { this["eol_tamper"] = value; } }
    public string ExternalSensorUnit { get { return (string)this["ext_unit"]; } set { this["ext_unit"] = value; } }
    public string FAOutputFormat { get { return (string)this["fa_out_fmt"]; } set { this["fa_out_fmt"] = value; } }
    internal uint? FAOutputRetryCount { get { return (uint?)this["fa_out_retries"]; } set { this["fa_out_retries"] = value; } }
    internal bool? FAOutputSuppressed { get { return (bool?)this["fa_no_ser"]; } set { this["fa_no_ser"] = value; } }
    internal bool? FAOutputRedundant { get { return (bool?)this["fa_redun_sent"]; } set { this["fa_redun_sent"] = value; } }
    internal uint? FAScreeningLowTxIdByte { get { return (uint?)this["fa_scr_low"]; } set { this["fa_scr_low"] = value; } }
    internal uint? FAScreeningMidTxIdByte { get { return (uint?)this["fa_scr_mid"]; } set { this["fa_scr_mid"] = value; } }
    internal uint? FAScreeningHighTxIdByte { get { return (uint?)this["fa_scr_high"]; } set { this["fa_scr_high"] = value; } }
    internal string FAScreeningSyncByte { get { return (string)this["fa_scr_market"]; } set { this["fa_scr_market"] = value; } }
    internal bool? FAScreenOnLowTxIdByte { get { return (bool?)this["fa_scr_on_low"]; } set { this["fa_scr_on_low"] = value; } }
    internal bool? FAScreenOnMidTxIdByte { get { return (bool?)this["fa_scr_on_mid"]; } set { this["fa_scr_on_mid"] = value; } }
    internal bool? FAScreenOnHighTxIdByte { get { return (bool?)this["fa_scr_on_high"]; } set { this["fa_scr_on_high"] = value; } }
    internal bool? FAUnlockTxIdSync { get { return (bool?)this["fa_unlock_e2"]; } set { this["fa_unlock_e2"] = value; } }
    internal uint? FAScreeningLockHighAA { get { return (uint?)this["fa_scr_lock_high_aa"]; } set { this["fa_scr_lock_high_aa"] = value; } }
    internal uint? FAScreeningLockHigh55 { get { return (uint?)this["fa_scr_lock_high_55"]; } set { this["fa_scr_lock_high_55"] = value; } }
    internal uint? FAScreeningLockSyncAA { get { return (uint?)this["fa_scr_lock_market_aa"]; } set { this["fa_scr_lock_market_aa"] = value; } }
    internal uint? FAScreeningLockSync55 { get { return (uint?)this["fa_scr_lock_market_55"]; } set { this["fa_scr_lock_market_55"] = value; } }
    internal bool? FAReportSignalInfo { get { return (bool?)this["fa_rpt_sig_info"]; } set { this["fa_rpt_sig_info"] = value; } }
    internal bool? FAReportSignalMargin { get { return (bool?)this["fa_rpt_sig_margin"]; } set { this["fa_rpt_sig_margin"] = value; } }
    public uint? FASignalMarginA { get { return (uint?)this["fa_sig_margin_a"]; } set { this["fa_sig_margin_a"] = value; } }
    public uint? FASignalMarginB { get { return (uint?)this["fa_sig_margin_b"]; } set { this["fa_sig_margin_b"] = value; } }
    public uint? FATransmitterProgrammedId { get { return (uint?)this["fa_tx_pgm_id"]; } set { this["fa_tx_pgm_id"] = value; } }
    public bool? FATransmitterHasEolResistor { get { return (bool?)this["fa_tx_eol_here"]; } set { this["fa_tx_eol_here"] = value; } }
    public bool? FATransmitterIsInputNormallyOpen { get { return (bool?)this["fa_tx_input_no"]; } set { this["fa_tx_input_no"] = value; } }
    public bool? FATransmitterHasReedSwitch { get { return (bool?)this["fa_tx_reed_here"]; } set { this["fa_tx_reed_here"] = value; } }
    public uint? FATransmitterCheckInRfInterval { get { return (uint?)this["fa_tx_chk_in_rf"]; } set { this["fa_tx_chk_in_rf"] = value; } }
    public string GatewayModelNumber { get { return (string)this["gw_model"]; } set { this["gw_model"] = value; } }
    public uint? FirstHopUniqueId { get { return (uint?)this["hop_uid"]; } set { this["hop_uid"] = value; } }
    public uint? FirstHopSerialNumber { get { return (uint?)this["hop_ser_num"]; } set { this["hop_ser_num"] = value; } }
    public string FirstHopMarket { get { return (string)this["hop_market"]; } set { this["hop_market"] = value; } }
    public uint? HopCount { get { return (uint?)this["hops"]; } set { this["hops"] = value; } }
    public float? HumidityExternal { get { return (float?)this["hum_ext"]; } set { this["hum_ext"] = value; } }
    public float? HumidityInternal { get { return (float?)this["hum_int"]; } set { this["hum_int"] = value; } }
    public bool? IsJammed { get { return (bool?)this["jam"]; } set { this["jam"] = value; } }
    internal uint? RepeaterLayer { get { return (uint?)this["layer"]; } set { this["layer"] = value; } }
    internal bool? IsRepeaterLayered { get { return (bool?)this["layered"]; } set { this["layered"] = value; } }
    /// <summary>
    /// The key "hops" used by HopCount also starts with "hop", so ExcludeFirstHop treats it like
    /// the hop_ fields.
    /// </summary>
    public uint? Length { get { return (uint?)this["len"]; } set { this["len"] = value; } }
    public bool? IsLinkFailed { get { return (bool?)this["link_fail"]; } set { this["link_fail"] = value; } }
    public uint? LinkSupervisionTimeout { get { return (uint?)this["link_sup"]; } set { this["link_sup"] = value; } }
    public bool? IsLowBattery { get { return (bool?)this["low_bat"]; } set { this["low_bat"] = value; } }
    public string Market { get { return (string)this["market"]; } set { this["market"] = value; } }
    public float? SensorMeasurementInterval { get { return (float?)this["measure_time"]; } set { this["measure_time"] = value; } }
    internal uint? MinimumNetworkMaintenanceSignalLevel { get { return (uint?)this["maint_min"]; } set { this["maint_min"] = value; } }
    internal string NetworkMaintenanceEvent { get { return (string)this["maintenance"]; } set { this["maintenance"] = value; } }
    public string MessageClass { get { return (string)this["msg_class"]; } set { this["msg_class"] = value; } }
    public uint? MessageCount { get { return (uint?)this["msg_cnt"]; } set { this["msg_cnt"] = value; } }
    public string MessageError { get { return (string)this["msg_error"]; } set { this["msg_error"] = value; } }
    public bool? IsMultiplexerInteractive { get { return (bool?)this["mux_interact"]; } set { this["mux_interact"] = value; } }
    public uint? MultiplexerTcpPort { get { return (uint?)this["mux_tcp_port"]; } set { this["mux_tcp_port"] = value; } }
    public uint? MultiplexerUdpPort { get { return (uint?)this["mux_udp_port"]; } set { this["mux_udp_port"] = value; } }
    public string MultiplexerType { get { return (string)this["mux_type"]; } set { this["mux_type"] = value; } }
    public uint? NetworkId { get { return (uint?)this["nid"]; } set { this["nid"] = value; } }
    internal uint? RepeaterNeighborRebuildTimeout { get { return (uint?)this["nghbr_time"]; } set { this["nghbr_time"] = value; } }
    public bool? IsNoAc { get { return (bool?)this["no_ac"]; } set { this["no_ac"] = value; } }
    public bool? NoAcks { get { return (bool?)this["no_acks"]; } set { this["no_acks"] = value; } }
    public bool? NoRfSupervision { get { return (bool?)this["no_rf_sup"]; } set { this["no_rf_sup"] = value; } }
    public bool? NoSerialSupervision { get { return (bool?)this["no_ser_sup"]; } set { this["no_ser_sup"] = value; } }
    internal bool? HasSingleNeighbor { get { return (bool?)this["one_nghbr"]; } set { this["one_nghbr"] = value; } }
    public bool? HasExtendedOptions { get { return (bool?)this["options_here"]; } set { this["options_here"] = value; } }
    public string OutputFormat { get { return (string)this["out_fmt"]; } set { this["out_fmt"] = value; } }
    public string ProductModelNumber { get { return (string)this["product"]; } set { this["product"] = value; } }
    internal string ProductId { get { return (string)this["product_id"]; } set { this["product_id"] = value; } }
    public bool? HasProductId { get { return (bool?)this["prod_id_here"]; } set { this["prod_id_here"] = value; } }
    public bool? IsTransmitterInRapidMode { get { return (bool?)this["rapid"]; } set { this["rapid"] = value; } }
    internal bool? RedundantMessageScreening { get { return (bool?)this["redun_on"]; } set { this["redun_on"] = value; } }
    internal uint? RedundantMessageWindow { get { return (uint?)this["redun_time"]; } set { this["redun_time"] = value; } }
    public bool? IsReset { get { return (bool?)this["reset"]; } set { this["reset"] = value; } }
    public uint? RfSignalLevel { get { return (uint?)this["rf_sig_level"]; } set { this["rf_sig_level"] = value; } }
    public uint? RfSignalMargin { get { return (uint?)this["rf_sig_margin"]; } set { this["rf_sig_margin"] = value; } }
    internal string ReportType { get { return (string)this["rpt_type"]; } set { this["rpt_type"] = value; } }
    internal uint? RssiSupervisionLevel { get { return (uint?)this["rssi_sup"]; } set { this["rssi_sup"] = value; } }
    internal uint? SaturationSuppressionTiming { get { return (uint?)this["sat_sup_time"]; } set { this["sat_sup_time"] = value; } }
    internal uint? StatusCount { get { return (uint?)this["status_cnt"]; } set { this["status_cnt"] = value; } }
    internal uint? MinimumSignalLevel { get { return (uint?)this["sig_min"]; } set { this["sig_min"] = value; } }
    internal uint? MinimumSignOnLevel { get { return (uint?)this["sign_on_min"]; } set { this["sign_on_min"] = value; } }
    internal string ScreeningMarket1 { get { return (string)this["scr_0_market"]; } set { this["scr_0_market"] = value; } }
    internal string ScreeningMarket2 { get { return (string)this["scr_1_market"]; } set { this["scr_1_market"] = value; } }
    internal string ScreeningMarket3 { get { return (string)this["scr_2_market"]; } set { this["scr_2_market"] = value; } }
    internal string ScreeningMarket4 { get { return (string)this["scr_3_market"]; } set { this["scr_3_market"] = value; } }
    internal string ScreeningMarket5 { get { return (string)this["scr_4_market"]; } set { this["scr_4_market"] = value; } }
    public uint? SourceUniqueId { get { return (uint?)this["src_uid"]; } set { this["src_uid"] = value; } }
    public uint? SourceSerialNumber { get { return (uint?)this["src_ser_num"]; } set { this["src_ser_num"] = value; } }
    public string SourceMarket { get { return (string)this["src_market"]; } set { this["src_market"] = value; } }
    public string SourceRadio { get { return (string)this["src_radio"]; } set { this["src_radio"] = value; } }
    public uint? SubmeteringAccumulatorCount { get { return (uint?)this["submeter_count"]; } set { this["submeter_count"] = value; } }
    public uint? SubmeteringFlowCount { get { return (uint?)this["submeter_leaks"]; } set { this["submeter_leaks"] = value; } }
    public bool? IsSupervisionMessage { get { return (bool?)this["sup_msg"]; } set { this["sup_msg"] = value; } }
    public bool? HasSurveyInformation { get { return (bool?)this["survey_here"]; } set { this["survey_here"] = value; } }
    internal bool? RepeaterSurvey { get { return (bool?)this["survey_on"]; } set { this["survey_on"] = value; } }
    internal bool? RepeaterSync { get { return (bool?)this["sync_on"]; } set { this["sync_on"] = value; } }
    public bool? IsTampered { get { return (bool?)this["tamper"]; } set { this["tamper"] = value; } }
    public float? TemperatureInternal { get { return (float?)this["temp_int"]; } set { this["temp_int"] = value; } }
    public float? TemperatureExternal { get { return (float?)this["temp_ext"]; } set { this["temp_ext"] = value; } }
    public string TemperatureUnit { get { return (string)this["temp_unit"]; } set { this["temp_unit"] = value; } }
    public uint? TraceCount { get { return (uint?)this["trace_cnt"]; } set { this["trace_cnt"] = value; } }
    internal bool? RepeaterTrace { get { return (bool?)this["trace_on"]; } set { this["trace_on"] = value; } }
    public uint? VersionMajor { get { return (uint?)this["vers_major"]; } set { this["vers_major"] = value; } }
    public uint? VersionMinor { get { return (uint?)this["vers_minor"]; } set { this["vers_minor"] = value; } }
    public uint? VersionRevision { get { return (uint?)this["vers_rev"]; } set { this["vers_rev"] = value; } }
    public uint? VersionBuild { get { return (uint?)this["vers_build"]; } set { this["vers_build"] = value; } }
    public bool? WillTransmitterSleep { get { return (bool?)this["will_sleep"]; } set { this["will_sleep"] = value; } }
    public float? TransmitMeasurementFrequency { get { return (float?)this["xmit_time"]; } set { this["xmit_time"] = value; } }

    /// <summary>
    /// Falls back to "unknown" instead of asking Parser when no id is given.
    /// </summary>
    public static string MarketFromUniqueId(uint? uniqueId)
    {
        if (uniqueId.HasValue)
        {
            return Parser.MarketFromUid(uniqueId.Value);
        }
        return "unknown";
    }

    /// <summary>
    /// A null id yields 0xFFFFFF without calling Parser.
    /// </summary>
    public static uint SerialNumberFromUniqueId(uint? uniqueId)
    {
        if (uniqueId.HasValue)
        {
            return Parser.SerialNumberFromUniqueId(uniqueId.Value);
        }
        return 0xFFFFFF;
    }

    /// <summary>
    /// A missing serial number is passed to Parser as uint.MaxValue; market goes through unchanged.
    /// </summary>
    public static uint UniqueIdFromMarketSerialNumber(string market, uint? serialNumber)
    {
        if (!serialNumber.HasValue)
        {
            serialNumber = uint.MaxValue;
        }
        return Parser.UniqueIdFromMarketSerialNumber(market, serialNumber.Value);
    }

    /// <summary>
    /// Accepts 2 to 254 bytes, so the appended checksum keeps the frame at 255 bytes or fewer and
    /// the count fits in one byte. Byte 1 receives the count before the checksum is added, so it
    /// counts everything except the checksum. Byte addition wraps, which keeps the sum modulo 256.
    /// Example: [02 00 10] has count 3, becomes [02 03 10], sums to 0x15, and ends as [02 03 10
    /// 15]. The list is changed in place, and nothing is touched when false is returned.
    /// </summary>
    internal static bool UpdateMessageString(List<byte> message)
    {
        if (message.Count < 2 || message.Count > 254)
        {
            return false;
        }
        message[1] = (byte)message.Count;
        byte accum = 0;
        foreach (byte data in message)
        {
            accum += data;
        }
        message.Add((byte)(accum & 0xFF));
        return true;
    }

    internal static bool CheckMessageString(List<byte> message)
    {
        // Need at least two bytes, one for the start and one for the length.
        if (message.Count < 2)
        {
            return false;
        }
        // Need as many bytes as the length byte says.
        int msgLength = message[1];
        // The checksum sits at index msgLength, so the list needs at least msgLength + 1 bytes.
        if (message.Count < msgLength + 1)
        {
            return false;
        }
        // Sum all bytes before the checksum; the sum should equal the checksum byte.
        byte storeSum = message[msgLength];
        byte calcSum = 0;
        for (int ptr = 0; ptr < msgLength; ptr++)
        {
            calcSum += message[ptr];
        }
        if (calcSum != storeSum)
        {
            return false;
        }
        // On success the checksum and any bytes after it are removed in place. Example: [02 03 10
        // 15 AA] has length 3, stored sum 0x15 and computed sum 0x15, and is trimmed to [02 03
        // 10]. On any false return the list is left as it was.
        message.RemoveRange(msgLength, message.Count - msgLength);
        return true;
    }

    /// <summary>
    /// Redundancy check in which first-hop fields are excluded from the signature comparison.
    /// </summary>
    public static MessageNames.Redundancies MessageRedundancy(
        Message message, Dictionary<uint, MessagesRedundantInfo> messages, double window
    )
    {
        return evaluateMessageRedundancy(message, messages, window, false);
    }

    /// <summary>
    /// Redundancy check in which first-hop fields count toward the signature comparison, so the
    /// same payload arriving by a different first hop counts as different.
    /// </summary>
    public static MessageNames.Redundancies MessageRedundancyWithFirstHop(
        Message message, Dictionary<uint, MessagesRedundantInfo> messages, double window
    )
    {
        return evaluateMessageRedundancy(message, messages, window, true);
    }

    /// <summary>
    /// window is in milliseconds. messages is owned by the caller and maps source unique id to the
    /// last signature and signal margin seen. Inside the window, a matching signature with a margin
    /// no larger than the stored one is CompletelyRedundant, a higher margin is StrongerSignal, and
    /// a different signature replaces the entry as DifferentPayload. Example: with a 2000 ms window
    /// and an entry 500 ms old at margin 10, the same signature at margin 12 gives StrongerSignal.
    /// </summary>
    private static MessageNames.Redundancies evaluateMessageRedundancy(
        Message message, Dictionary<uint, MessagesRedundantInfo> messages, double window, bool firstHop
    )
    {
        // A zero window turns detection off; the dictionary is left untouched.
        if (window == 0.0)
        {
            return MessageNames.Redundancies.NothingRecent;
        }

        // Changes the message's own exclusion list, and that change remains after this call
        // returns.
        message.ExcludeFirstHop(!firstHop);

        // Without a source id there is nothing to key on, so nothing is recorded.
        if (message["src_uid"] == null)
        {
            return MessageNames.Redundancies.NothingRecent;
        }

        uint uid = (uint)message["src_uid"];
        // A message without a signal margin competes as margin 0.
        uint sigMargin = 0;
        if (message["rf_sig_margin"] != null)
        {
            sigMargin = (uint)message["rf_sig_margin"];
        }

        if (messages.ContainsKey(uid))
        {
            DateTime occurred = messages[uid].WhenOccurred;
            if (occurred.AddMilliseconds(window) > DateTime.Now)
            {
                if (message.Signature == messages[uid].MessageSignature)
                {
                    if (sigMargin <= messages[uid].SignalMargin)
                    {
                        messages[uid].Update();
                        return MessageNames.Redundancies.CompletelyRedundant;
                    }
                    messages[uid].Update(sigMargin);
                    return MessageNames.Redundancies.StrongerSignal;
                }
                // A new payload from the same source restarts that source's entry with the new
                // signature and margin.
                messages[uid] = new MessagesRedundantInfo(sigMargin, message.Signature);
                return MessageNames.Redundancies.DifferentPayload;
            }
        }

        // Reached when the source has no entry or its entry has expired. Expired entries from all
        // sources are pruned only on this path. Keys are gathered first because the dictionary
        // cannot be modified while its keys are being enumerated.
        var deleteMessages = new List<uint>();
        foreach (uint key in messages.Keys)
        {
            if (messages[key].WhenOccurred.AddMilliseconds(window) < DateTime.Now)
            {
                deleteMessages.Add(key);
            }
        }
        foreach (uint key in deleteMessages)
        {
            messages.Remove(key);
        }

        // Records this message as the most recent one for its source.
        messages[uid] = new MessagesRedundantInfo(sigMargin, message.Signature);

        return MessageNames.Redundancies.NothingRecent;
    }

    /// <summary>
    /// Creates an empty Message.
    /// </summary>
    public Message()
    {
        // Setting Status through the property also stamps LastChanged.
        Status = "unsent";
        message = new byte[0];
        commandName = string.Empty;
        errorMessage = string.Empty;
        messageHash = string.Empty;
        dataHash = string.Empty;
        Unparsed = false;
    }

    /// <summary>
    /// Builds a new message from a packed byte string.
    /// </summary>
    /// <param name="messageString">The packed message bytes.</param>
    internal static Message CreateFromString(byte[] messageString)
    {
        return CreateFromString(messageString, true);
    }

    /// <summary>
    /// Unparsed must be set before String is assigned, because that assignment decodes immediately
    /// and passes !Unparsed to Parser.
    /// </summary>
    internal static Message CreateFromString(byte[] messageString, bool parse)
    {
        var newMessage = new Message();
        if (!parse)
        {
            newMessage.Unparsed = true;
        }
        newMessage.String = messageString;
        return newMessage;
    }

    public static Message CreateFromMessage(Message messageObject)
    {
        var newMessage = new Message();
        // An unparsed source is copied as bytes; reading its String first re-encodes if its fields
        // were edited. A parsed source is copied field by field through the indexer, so the new
        // message's bytes stay empty until it is encoded.
        if (messageObject.Unparsed)
        {
            newMessage.Unparsed = true;
            newMessage.String = messageObject.String;
        }
        else
        {
            foreach (string key in messageObject.Keys)
            {
                newMessage[key] = messageObject[key];
            }
        }
        return newMessage;
    }

    /// <summary>
    /// Returns the message contents as a byte array.
    /// </summary>
    public byte[] RString
    {
        get
        {
            // Every R-prefixed member calls this authorization check for "raw-msg" before
            // delegating to its internal counterpart.
            AppAccess.CheckAuthorization("raw-msg");
            return String;
        }
        set
        {
            AppAccess.CheckAuthorization("raw-msg");
            String = value;
        }
    }

    /// <summary>
    /// Returns the name of the message, as used when decoding the contents.
    /// </summary>
    public string RCommandName
    {
        get
        {
            AppAccess.CheckAuthorization("raw-msg");
            return CommandName;
        }
        set
        {
            AppAccess.CheckAuthorization("raw-msg");
            CommandName = value;
        }
    }

    /// <summary>
    /// Builds a new message from a packed byte string.
    /// </summary>
    /// <param name="messageString">The packed message bytes.</param>
    public static Message RCreateFromString(byte[] messageString)
    {
        return RCreateFromString(messageString, true);
    }

    /// <summary>
    /// The one-argument overload reaches the authorization check through this method.
    /// </summary>
    public static Message RCreateFromString(byte[] messageString, bool parse)
    {
        AppAccess.CheckAuthorization("raw-msg");
        return CreateFromString(messageString, parse);
    }

    /// <summary>
    /// Returns the message as a string of HEX characters.
    /// </summary>
    public string RExportString()
    {
        AppAccess.CheckAuthorization("raw-msg");
        return ExportString();
    }

    /// <summary>
    /// Type indexed value selector. In order for this value to be used, the value must have been decoded properly.
    /// </summary>
    /// <param name="key">The field name.</param>
    public override object this[string key]
    {
        get
        {
            return base[key];
        }
        set
        {
            // Writes straight into the dictionary without encoding. The edit is picked up later,
            // when Signature differs from dataHash on the next String read or Check.
            data[key] = value;
        }
    }

    /// <summary>
    /// Encodes the message with the current values.
    /// </summary>
    /// <returns>Returns 'true' it was able to encode the message; 
    /// returns 'false' if was unable to build the message.</returns>
    public bool Check()
    {
        // When no field changed since the last decode or encode, nothing is re-encoded and Status
        // keeps its earlier value, so a message that failed to decode still returns false here.
        encodeMessage();
        if (Status == "parser")
        {
            return false;
        }
        return true;
    }

    internal string CommandName
    {
        get
        {
            return commandName;
        }
        set
        {
            // Assigning the same name again does nothing.
            if (commandName != value)
            {
                commandName = value;
                // Clearing the recorded hash invalidates it, so decodeMessage re-parses the same
                // bytes under the new command name.
                messageHash = null;
                decodeMessage();
            }
        }
    }

    internal byte[] String
    {
        get
        {
            // Encodes first so the returned bytes reflect any field edits.
            encodeMessage();
            return message;
        }
        set
        {
            message = value;
            decodeMessage();
        }
    }

    /// <summary>
    /// Formats the current bytes without encoding, so pending field edits are not shown. Example:
    /// [0A FF] gives "0A FF " with a trailing space.
    /// </summary>
    internal string ExportString()
    {
        string results = "";
        foreach (byte thisByte in message)
        {
            results += string.Format("{0:X2} ", thisByte);
        }
        return results;
    }

    /// <summary>
    /// Adds the field to hashExcludes or removes it from there, never storing a duplicate and
    /// ignoring removal of an absent field.
    /// </summary>
    private void excludeFromHash(bool enable, string field)
    {
        if (enable)
        {
            if (!hashExcludes.Contains(field))
            {
                hashExcludes.Add(field);
            }
        }
        else if (hashExcludes.Contains(field))
        {
            hashExcludes.Remove(field);
        }
    }

    /// <summary>
    /// Only keys present in the dictionary at call time are affected, including hop_uid,
    /// hop_ser_num, hop_market and hops; keys added later are not covered.
    /// </summary>
    public void ExcludeFirstHop(bool enable)
    {
        foreach (string key in data.Keys)
        {
            if (key.StartsWith("hop"))
            {
                excludeFromHash(enable, key);
            }
        }
    }

    /// <summary>
    /// Covers rf_sig_level, rf_sig_margin and the fa_sig_margin_ keys that are present at call
    /// time.
    /// </summary>
    public void ExcludeRfSignal(bool enable)
    {
        foreach (string key in data.Keys)
        {
            if (key.StartsWith("rf_sig_") || key.StartsWith("fa_sig_"))
            {
                excludeFromHash(enable, key);
            }
        }
    }

    private void decodeMessage()
    {
        // Skips parsing when the bytes hash to the value recorded last time.
        if (Parser.HashMessage(message) != messageHash)
        {
            try
            {
                // With Unparsed set, Parser is told not to parse the fields.
                var parsed = Parser.DecodeMessage(message, commandName, !Unparsed);
                data = parsed.Fields;
                errorMessage = parsed.Error;
                if (errorMessage != string.Empty)
                {
                    Status = "parser";
                }
                else
                {
                    Status = "rcvd";
                }
                // After a successful decode the exclusions are reset so that RF signal fields are
                // left out and hop fields are included.
                hashExcludes.Clear();
                ExcludeRfSignal(true);
            }
            catch (Exception ex)
            {
                // A decode that throws leaves an empty field set, records the exception text, and
                // clears all exclusions.
                data = new SortedDictionary<string, object>();
                errorMessage = ex.Message;
                Status = "parser";
                hashExcludes.Clear();
            }
            // Recording both hashes here means the next encodeMessage sees no field change and
            // keeps these bytes as they are.
            messageHash = Parser.HashMessage(message);
            dataHash = Signature;
        }
    }

    private void encodeMessage()
    {
        // Runs only when the fields changed since the last decode or encode.
        if (Signature != dataHash)
        {
            try
            {
                // Unparsed messages keep their raw bytes and only clear the error.
                if (Unparsed)
                {
                    errorMessage = string.Empty;
                }
                else
                {
                    var parsed = Parser.EncodeMessage(data);
                    message = parsed.Message;
                    errorMessage = parsed.Error;
                }
                if (errorMessage != string.Empty)
                {
                    Status = "parser";
                }
                else
                {
                    Status = "unsent";
                }
            }
            catch (Exception ex)
            {
                // A failed encode leaves no bytes rather than stale ones.
                message = new byte[0];
                errorMessage = ex.Message;
                Status = "parser";
            }
            // Recording the new byte hash stops a later String assignment of these same bytes from
            // decoding them again.
            messageHash = Parser.HashMessage(message);
            dataHash = Signature;
        }
    }

    /// <summary>
    /// Returns the current status of the message.
    /// </summary>
    public string Status
    {
        get { return status; }
        // Every assignment updates LastChanged, even when the value is unchanged.
        internal set
        {
            status = value;
            lastChanged = DateTime.Now;
        }
    }

    /// <summary>
    /// Returns when the message status changed.
    /// </summary>
    public DateTime LastChanged
    {
        get { return lastChanged; }
    }

    /// <summary>
    /// Returns 'true' if the message wasn't parsed.
    /// </summary>
    internal bool Unparsed
    {
        // When set, decode hands Parser a no-parse flag and encode leaves the bytes untouched.
        get { return unparsed; }
        set { unparsed = value; }
    }

    /// <summary>
    /// Returns the error/warning message (if applicable).
    /// </summary>
    public string ErrorMessage
    {
        // Set by decodeMessage and encodeMessage; a non-empty value goes together with Status
        // "parser".
        get { return errorMessage; }
        internal set { errorMessage = value; }
    }
}
