/*
 * Collects the string, number and enum constants that name message field keys, command codes,
 * config actions, device models, statuses and error codes, grouped into nested static classes so
 * callers write paths such as MessageNames.Fields.Command. Because they are const, their values
 * are copied into any code compiled against them, so changing a value means rebuilding every user.
 * Access is mixed: public members are visible to other assemblies and internal ones only inside
 * this one, and a public const inside an internal class is still limited to this assembly. Several
 * groups reuse the same literal, such as "unknown", so a bare string does not show which group it
 * came from.
 */
using System;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Messages
{
	/// <summary>
	/// Has no fields or methods of its own; being static it cannot be instantiated, and each
	/// constant is reached as MessageNames.Group.Member.
	/// </summary>
	public static class MessageNames
	{
		/// <summary>
		/// Each value keeps its range in mixed case ("mA", "V"), so an ordinal comparison must
		/// match that case exactly.
		/// </summary>
		public static class AnalogSensorDataFormats
		{
			public const string Current4to20mA = "current_4_20mA";
			public const string Voltage0to5V = "voltage_0_5V";
			public const string Voltage0to10V = "voltage_0_10V";
		}

		/// <summary>
		/// Float thresholds rise from None at 0 to TenUnits at 10; because None is 0, it also
		/// equals default(float).
		/// </summary>
		public static class AnalogSensorDeltaThresholds
		{
			public const float None = 0;
			/// <summary>
			/// 0.05f and 0.1f have no exact binary form, so 0.05f == 0.05 (a double) is false;
			/// compare these floats with floats or within a tolerance.
			/// </summary>
			public const float FiveHundredthsUnit = 0.05f;
			public const float OneTenthUnit = 0.1f;
			public const float HalfUnit = 0.5f;
			public const float FullUnit = 1;
			public const float FiveUnits = 5;
			public const float TenUnits = 10;
		}

        /// <summary>
        /// Command code strings. Each starts with a device or channel prefix (arb, ex4000, ex6040b,
        /// ex6540, fa403, gw, mux, sec) and ends with its action, so the FieldFormats prefixes and
        /// suffixes match them. Only nine are public: incoming and outgoing arbitrary RF, FA403 and
        /// security incoming RF, the four application supervision codes and Ex6040B network id
        /// config. All the rest are visible only inside this assembly.
        /// </summary>
        public static class Commands
        {
            public const string ArbitraryIncomingRf = "arb-rf-in";
            public const string ArbitraryOutgoingRf = "arb-rf-out";
            internal const string ArbitrarySupervision = "arb-sup";
            internal const string Ex4000NetworkIdConfig = "ex4000-nid-cfg";
            /// <summary>
            /// An application supervision code still ends in "-sup", so
            /// "ex4000-app-sup".EndsWith(FieldFormats.SupervisionMessages) is true, just as it is
            /// for "fa403-sup"; only the full "-app-sup" ending tells the two kinds apart.
            /// </summary>
            public const string Ex4000ApplicationSupervision = "ex4000-app-sup";
            internal const string Ex4000Config = "ex4000-cfg";
            internal const string Ex4000Report = "ex4000-rpt";
            public const string Ex6040BNetworkIdConfig = "ex6040b-nid-cfg";
            public const string Ex6040BApplicationSupervision = "ex6040b-app-sup";
            internal const string Ex6040BConfig = "ex6040b-cfg";
            internal const string Ex6040BReport = "ex6040b-rpt";
            internal const string Ex6540NetworkIdConfig = "ex6540-nid-cfg";
            public const string Ex6540ApplicationSupervision = "ex6540-app-sup";
            internal const string Ex6540Config = "ex6540-cfg";
            internal const string Ex6540Report = "ex6540-rpt";
            /// <summary>
            /// No FA403 code starts with FieldFormats.NetworkPrefix "ex", but "fa403-cfg" and
            /// "fa403-rpt" still end with the same "-cfg" and "-rpt" suffixes as the Ex codes.
            /// </summary>
            internal const string FA403Ack = "fa403-ack";
			/// <summary>
			/// The FA403 negative acknowledgement is spelled "nack", while GatewayNotAck below is
			/// spelled "nak", so each must be matched by its own constant.
			/// </summary>
			internal const string FA403NotAck = "fa403-nack";
			public const string FA403IncomingRf = "fa403-rf";
            internal const string FA403Factory = "fa403-factory";
            internal const string FA403Config = "fa403-cfg";
			internal const string FA403Query = "fa403-query";
			internal const string FA403Report = "fa403-rpt";
			internal const string FA403Ping = "fa403-ping";
            internal const string FA403Supervision = "fa403-sup";
            internal const string FA403TxProgrammed = "fa403-pgmd";
			internal const string FA403NetworkIdConfig = "fa403-nid-cfg";
			public const string FA403ApplicationSupervision = "fa403-app-sup";
			internal const string GatewayAck = "gw-ack";
			internal const string GatewayNotAck = "gw-nak";
            /// <summary>
            /// Multiplexer codes use the "mux-" prefix with the same "-cfg" and "-rpt" endings as
            /// the device codes.
            /// </summary>
            internal const string MultiplexerConfig = "mux-cfg";
            internal const string MultiplexerReport = "mux-rpt";
            public const string SecurityIncomingRf = "sec-rf";
            internal const string SecuritySupervision = "sec-sup";
        }

        /// <summary>
        /// Config action strings. The six "rpt-" entries begin with FieldFormats.ReportActions.
        /// Five of them (all but ReportStatus), together with Unknown and the five FA403 entries,
        /// equal their namesakes in ReportTypes, so a value from one group compares equal to its
        /// twin in the other. ReportStatus and the set-style actions have no twin there.
        /// </summary>
        internal static class ConfigActions
        {
            internal const string SetOptions = "options";
            internal const string ResetToFactory = "factory";
            internal const string SetInteraction = "interact";
            internal const string SetRfParameters = "rf-params";
            internal const string ReportRepeaterConfig = "rpt-rptr-cfg";
            internal const string ReportMultiplexerInfo = "rpt-mux-info";
            internal const string ReportInteraction = "rpt-interact";
            internal const string ReportOptions = "rpt-opts";
            internal const string ReportStatus = "rpt-status";
            internal const string ReportRfParameters = "rpt-rf";
            internal const string SetScreeningMids = "scr-mids";
            internal const string SetGatewayNetworkId = "set-nid";
            internal const string SetTiming = "timing";
            /// <summary>
            /// "unknown" is the same literal used by the Unknown members of other groups and by
            /// MessageErrors.UnknownError.
            /// </summary>
            internal const string Unknown = "unknown";

            /// <summary>
            /// The FA403 actions have no "rpt-" prefix, so a FieldFormats.ReportActions prefix test
            /// does not select them, even though ReportTypes lists them.
            /// </summary>
            internal const string FA403FlagsMain = "fa403-mflags";
            internal const string FA403Options = "fa403-opts";
            internal const string FA403Screening = "fa403-scr";
            internal const string FA403FlagsSystem = "fa403-sysflgs";
            internal const string FA403Locks = "fa403-locks";
        }

		/// <summary>
		/// Same values as the analog thresholds without the 0.05 and 0.1 steps: 0, 0.5, 1, 5 and
		/// 10.
		/// </summary>
		public static class EnvironmentalSensorDeltaThresholds
		{
			public const float None = 0;
			public const float HalfUnit = 0.5f;
			public const float FullUnit = 1;
			public const float FiveUnits = 5;
			public const float TenUnits = 10;
		}

		public static class ExternalSensorUnits
		{
			public const string Resistance = "resistance";
			public const string Temperature = "temperature";
		}

        /// <summary>
        /// Check-in intervals as uint seconds, going by TenSeconds = 10 and OneHour = 3600:
        /// EightHours is 8 × 3600 = 28800 and EighteenHours is 18 × 3600 = 64800. Never is 0 rather
        /// than a large number, so it sorts below every real interval.
        /// </summary>
        public static class FATransmitterCheckInRfIntervals
        {
            public const uint Never = 0;
            public const uint TenSeconds = 10;
            public const uint HalfMinute = 30;
            public const uint OneMinute = 60;
            public const uint FiveMinutes = 300;
            public const uint OneHour = 3600;
            public const uint EightHours = 28800;
            public const uint EighteenHours = 64800;
        }

		/// <summary>
		/// Eight margin levels from 0 to 21, in even steps of 3.
		/// </summary>
		public static class FASignalMarginAs
		{
			public const uint VeryWeak = 0;
			public const uint Weak = 3;
			public const uint Adequate = 6;
			public const uint Better = 9;
			public const uint EvenBetter = 12;
			public const uint Strong = 15;
			public const uint VeryStrong = 18;
			public const uint Strongest = 21;
		}

		/// <summary>
		/// Same eight names as FASignalMarginAs but different numbers: 0, 3, then steps of 5 up to
		/// 33. A raw number must be read on its own scale: 18 is VeryStrong on the A scale but
		/// EvenBetter here, and 21, Strongest on A, falls between EvenBetter and Strong here.
		/// </summary>
		public static class FASignalMarginBs
		{
			public const uint VeryWeak = 0;
			public const uint Weak = 3;
			public const uint Adequate = 8;
			public const uint Better = 13;
			public const uint EvenBetter = 18;
			public const uint Strong = 23;
			public const uint VeryStrong = 28;
			public const uint Strongest = 33;
		}

        public static class FAOutputFormats
        {
            public const string ASCII = "ascii";
            public const string Binary = "binary";
        }

        /// <summary>
        /// Format strings and name fragments. The class is internal, so its public consts are still
        /// reachable only from this assembly.
        /// </summary>
        internal static class FieldFormats
        {
            /// <summary>
            /// Zero-based composite format: string.Format(ScreeningMarket, 0) gives "scr_0_market",
            /// which is Fields.ScreeningMarket1, and index 4 gives "scr_4_market", which is
            /// Fields.ScreeningMarket5.
            /// </summary>
            public const string ScreeningMarket = "scr_{0}_market";
            /// <summary>
            /// string.Format(FieldValue, "cmd", "sec-rf") gives "&lt;cmd:sec-rf&gt; ". The trailing
            /// space separates pairs when several are appended, and it leaves one space after the
            /// last pair.
            /// </summary>
            public const string FieldValue = "<{0}:{1}> ";

            /// <summary>
            /// "ex" begins every Ex network command ("ex4000-...", "ex6040b-...", "ex6540-...") and
            /// no other code in Commands.
            /// </summary>
            public const string NetworkPrefix = "ex";
            /// <summary>
            /// "-cfg" ends the Ex, FA403 and multiplexer config codes such as "ex6540-cfg" and
            /// "mux-cfg", and also every network id config code such as "fa403-nid-cfg".
            /// </summary>
            public const string ConfigCommands = "-cfg";
            /// <summary>
            /// The dash shows the position: "rpt-" is a leading prefix found on ConfigActions and
            /// ReportTypes values like "rpt-rf", while "-rpt" is a trailing suffix found on
            /// Commands like "ex4000-rpt" and "mux-rpt".
            /// </summary>
            public const string ReportActions = "rpt-";
            public const string ReportResponses = "-rpt";
            /// <summary>
            /// "-sup" ends both plain supervision codes ("arb-sup", "sec-sup") and application
            /// supervision codes ("fa403-app-sup").
            /// </summary>
            public const string SupervisionMessages = "-sup";
            /// <summary>
            /// "rf_sig_" starts the Fields keys "rf_sig_level" and "rf_sig_margin"; FaSignals
            /// "fa_sig_" starts "fa_sig_margin_a" and "fa_sig_margin_b".
            /// </summary>
            public const string RfSignals = "rf_sig_";
            public const string FaSignals = "fa_sig_";
            /// <summary>
            /// "hop" starts "hop_uid", "hop_ser_num" and "hop_market", and also Fields.HopCount
            /// "hops", so a plain prefix test on it selects the hop count key as well.
            /// </summary>
            public const string FirstHops = "hop";
            public const string Markets = "market-id_market";
        }

        /// <summary>
        /// Message field keys in short lowercase snake_case. A constant's name does not always echo
        /// its key: IsAlarmA is "alarm_a", IsCleaningNeeded is "clean_me" and FAScreeningSyncByte
        /// is "fa_scr_market", so go by the constant rather than guessing the string. Public keys
        /// are usable outside this assembly; internal ones are not.
        /// </summary>
        public static class Fields
		{
			public const string IsAlarmA = "alarm_a";
			public const string IsAlarmB = "alarm_b";
            public const string IsAlarmC = "alarm_c";
            public const string IsAlarmD = "alarm_d";
			public const string IsAlarmReed = "alarm_reed";
			public const string AnalogChannelOne = "ana_ch1";
			public const string AnalogChannelTwo = "ana_ch2";
			public const string AnalogSensorDeltaThreshold = "ana_delta_trig";
			public const string AnalogSensorDataFormat = "ana_format";

			/// <summary>
			/// Keys ending in "_here" ("app_id_here", "options_here", "prod_id_here",
			/// "survey_here", "fa_tx_eol_here") are separate strings from similarly named keys such
			/// as "app_id" and "product_id".
			/// </summary>
			public const string HasApplicationId = "app_id_here";
			public const string ApplicationId = "app_id";
			public const string HasApplicationTimedOut = "app_timeout";
			public const string CheckInSerialInterval = "chk_in_ser";
            public const string CheckInRfInterval = "chk_in_rf";
            internal const string IsConfigDeviceAck = "cfg_ack";
            internal const string ConfigAction = "cfg_action";
            public const string IsCleaningNeeded = "clean_me";
			public const string Command = "cmd";
			/// <summary>
			/// The delta_ keys reuse the endings of other keys ("delta_ch1" and "ana_ch1",
			/// "delta_temp_int" and "temp_int") but are full, distinct strings.
			/// </summary>
			public const string HasChannelOneChanged = "delta_ch1";
			public const string HasChannelTwoChanged = "delta_ch2";
			public const string HasTemperatureInternalChanged = "delta_temp_int";
			public const string HasTemperatureExternalChanged = "delta_temp_ext";
			public const string HasHumidityInternalChanged = "delta_hum_int";
			public const string HasHumidityExternalChanged = "delta_hum_ext";
			public const string HasAccumulatorCounted = "delta_count";
			public const string DestinationRadio = "dst_radio";
			public const string DestinationUniqueId = "dst_uid";
			public const string EnvironmentalSensorDeltaThreshold = "env_delta_trig";
			public const string IsEndOfLineTampered = "eol_tamper";
			public const string ExternalSensorUnit = "ext_unit";
			public const string FAOutputFormat = "fa_out_fmt";
            internal const string FAOutputRetryCount = "fa_out_retries";
            internal const string FAOutputSuppressed = "fa_no_ser";
            internal const string FAOutputRedundant = "fa_redun_sent";
            /// <summary>
            /// Every key from here to FAScreeningLockSync55 begins with "fa_scr_", except
            /// FAUnlockTxIdSync. The low, mid and high bytes each appear in parallel sets, such as
            /// "fa_scr_low" and "fa_scr_on_low".
            /// </summary>
            internal const string FAScreeningLowTxIdByte = "fa_scr_low";
            internal const string FAScreeningMidTxIdByte = "fa_scr_mid";
            internal const string FAScreeningHighTxIdByte = "fa_scr_high";
            internal const string FAScreeningSyncByte = "fa_scr_market";
            internal const string FAScreenOnLowTxIdByte = "fa_scr_on_low";
            internal const string FAScreenOnMidTxIdByte = "fa_scr_on_mid";
            internal const string FAScreenOnHighTxIdByte = "fa_scr_on_high";
            internal const string FAUnlockTxIdSync = "fa_unlock_e2";
            internal const string FAScreeningLockHighAA = "fa_scr_lock_high_aa";
            internal const string FAScreeningLockHigh55 = "fa_scr_lock_high_55";
            internal const string FAScreeningLockSyncAA = "fa_scr_lock_market_aa";
            internal const string FAScreeningLockSync55 = "fa_scr_lock_market_55";
			internal const string FAReportSignalInfo = "fa_rpt_sig_info";
			internal const string FAReportSignalMargin = "fa_rpt_sig_margin";
			public const string FASignalMarginA = "fa_sig_margin_a";
			public const string FASignalMarginB = "fa_sig_margin_b";
			public const string FATransmitterProgrammedId = "fa_tx_pgm_id";
			public const string FATransmitterHasEolResistor = "fa_tx_eol_here";
			public const string FATransmitterIsInputNormallyOpen = "fa_tx_input_no";
			public const string FATransmitterHasReedSwitch = "fa_tx_reed_here";
			public const string FATransmitterCheckInRfInterval = "fa_tx_chk_in_rf";
			public const string GatewayModelNumber = "gw_model";
			public const string FirstHopUniqueId = "hop_uid";
			public const string FirstHopSerialNumber = "hop_ser_num";
            public const string FirstHopMarket = "hop_market";
            /// <summary>
            /// "hops" begins with FieldFormats.FirstHops "hop", so it matches the first-hop prefix
            /// test alongside "hop_uid".
            /// </summary>
            public const string HopCount = "hops";
			public const string HumidityExternal = "hum_ext";
			public const string HumidityInternal = "hum_int";
			public const string IsJammed = "jam";
            internal const string RepeaterLayer = "layer";
            internal const string IsRepeaterLayered = "layered";
            public const string Length = "len";
            public const string IsLinkFailed = "link_fail";
			public const string LinkSupervisionTimeout = "link_sup";
            public const string IsLowBattery = "low_bat";
            public const string Market = "market";
			public const string SensorMeasurementInterval = "measure_time";
			internal const string MinimumNetworkMaintenanceSignalLevel = "maint_min";
			internal const string NetworkMaintenanceEvent = "maintenance";
			public const string MessageClass = "msg_class";
			public const string MessageCount = "msg_cnt";
            public const string MessageError = "msg_error";
            public const string IsMultiplexerInteractive = "mux_interact";
            public const string MultiplexerTcpPort = "mux_tcp_port";
            public const string MultiplexerUdpPort = "mux_udp_port";
            public const string MultiplexerType = "mux_type";
            public const string NetworkId = "nid";
            internal const string RepeaterNeighborRebuildTimeout = "nghbr_time";
            public const string IsNoAc = "no_ac";
			public const string NoAcks = "no_acks";
			public const string NoRfSupervision = "no_rf_sup";
			public const string NoSerialSupervision = "no_ser_sup";
			internal const string HasSingleNeighbor = "one_nghbr";
			public const string HasExtendedOptions = "options_here";
			public const string OutputFormat = "out_fmt";
			public const string ProductModelNumber = "product";
			internal const string ProductId = "product_id";
			public const string HasProductId = "prod_id_here";
			public const string IsTransmitterInRapidMode = "rapid";
			internal const string RedundantMessageScreening = "redun_on";
			internal const string RedundantMessageWindow = "redun_time";
			public const string IsReset = "reset";
            public const string RfSignalLevel = "rf_sig_level";
			public const string RfSignalMargin = "rf_sig_margin";
			internal const string ReportType = "rpt_type";
            internal const string RssiSupervisionLevel = "rssi_sup";
            internal const string SaturationSuppressionTiming = "sat_sup_time";
            internal const string StatusCount = "status_cnt";
            internal const string MinimumSignalLevel = "sig_min";
            internal const string MinimumSignOnLevel = "sign_on_min";
            /// <summary>
            /// The five screening market keys are numbered 1 to 5 in their names but 0 to 4 in
            /// their values, which matches FieldFormats.ScreeningMarket filled with indices 0
            /// through 4.
            /// </summary>
            internal const string ScreeningMarket1 = "scr_0_market";
            internal const string ScreeningMarket2 = "scr_1_market";
            internal const string ScreeningMarket3 = "scr_2_market";
            internal const string ScreeningMarket4 = "scr_3_market";
            internal const string ScreeningMarket5 = "scr_4_market";
            public const string SourceUniqueId = "src_uid";
			public const string SourceSerialNumber = "src_ser_num";
            public const string SourceMarket = "src_market";
            public const string SourceRadio = "src_radio";
			public const string SubmeteringAccumulatorCount = "submeter_count";
			public const string SubmeteringFlowCount = "submeter_leaks";
			public const string IsSupervisionMessage = "sup_msg";
			public const string HasSurveyInformation = "survey_here";
			internal const string RepeaterSurvey = "survey_on";
			internal const string RepeaterSync = "sync_on";    
            public const string IsTampered = "tamper";
			public const string TemperatureInternal = "temp_int";
			public const string TemperatureExternal = "temp_ext";
			public const string TemperatureUnit = "temp_unit";
			public const string TraceCount = "trace_cnt";
			internal const string RepeaterTrace = "trace_on";
            public const string VersionMajor = "vers_major";
            public const string VersionMinor = "vers_minor";
            public const string VersionRevision = "vers_rev";
            public const string VersionBuild = "vers_build";
			public const string WillTransmitterSleep = "will_sleep";
            public const string TransmitMeasurementFrequency = "xmit_time";
		}

        /// <summary>
        /// Explicit int values 0 to 3 keep casts to and from stored ints stable, and they make
        /// numeric order follow the listed order. NothingRecent is 0, so it is also
        /// default(Redundancies) and the value of any unassigned field of this type. A cast from
        /// another int, such as (Redundancies)7, still succeeds but matches no member.
        /// </summary>
        public enum Redundancies : int
        {
            NothingRecent = 0,
            DifferentPayload = 1,
            StrongerSignal = 2,
            CompletelyRedundant = 3,
        }

		/// <summary>
		/// "environ", "security", "submeter" and "unknown" also appear in Markets, so equal strings
		/// from the two groups compare equal. Network is internal here but public in Markets, with
		/// the same value "network".
		/// </summary>
		public static class MessageClasses
		{
			public const string Analog = "analog";
			public const string Environmental = "environ";
			public const string Generic = "generic";
			internal const string Network = "network";
			public const string Repeater = "repeater";
			public const string Security = "security";
			public const string Submetering = "submeter";
			public const string Unknown = "unknown";
		}

		/// <summary>
		/// All "all" and None "none" are distinct strings; None shares its value with
		/// MultiplexerTypes.None and ProductModelNumbers.None.
		/// </summary>
		public static class Markets
		{
			public const string All = "all";
			public const string Environmental = "environ";
			public const string Gateway = "gateway";
			public const string None = "none";
			public const string Network = "network";
			public const string Reserved1 = "reserved1";
			public const string Reserved2 = "reserved2";
			public const string Security = "security";
			public const string Submetering = "submeter";
			public const string Unknown = "unknown";    
        }

        /// <summary>
        /// OperationTimedOut "timeout" equals Statuses.Timeout, and UnknownError "unknown" equals
        /// the Unknown members of other groups. MultiplexerTimeout and MultiplexerFailed are
        /// internal, while MultiplexerRefused is public.
        /// </summary>
        public static class MessageErrors
        {
            public const string ChecksumBad = "chk-bad";
            public const string UnknownHeader = "unk-hdr";
            public const string BufferIsFull = "buf-full";
            public const string OperationTimedOut = "timeout";
            internal const string MultiplexerTimeout = "mux-timeout";
            internal const string MultiplexerFailed = "mux-failed";
            public const string FlashWriteError = "ee-write-err";
            public const string FlashReadError = "ee-read-err";
            public const string BadData = "bad-data";
            public const string UnknownCommand = "unk-cmd";
            public const string UnknownError = "unknown";
            public const string MultiplexerRefused = "mux-refused";
        }

        /// <summary>
        /// Lite and Full carry the same "mux-" prefix as the multiplexer codes "mux-cfg" and
        /// "mux-rpt"; None and Unknown do not.
        /// </summary>
        public static class MultiplexerTypes
        {
            public const string None = "none";
            public const string Lite = "mux-lite";
            public const string Full = "mux-full";
            public const string Unknown = "unknown";
        }

        /// <summary>
        /// Reset "reset" has the same value as Fields.IsReset, and NetworkIdConfig "nid-cfg" is the
        /// ending of every "-nid-cfg" command code.
        /// </summary>
        internal static class NetworkMaintenanceEvents
        {
            internal const string NetworkIdConfig = "nid-cfg";
            internal const string Reset = "reset";
            internal const string RepeaterConfig = "rptr-cfg";
            internal const string RepeaterReport = "rptr-rpt";
            internal const string RepeaterStatus = "rptr-stat";
            internal const string Unknown = "unknown";
        }

        /// <summary>
        /// FA403 is lowercase "fa403", differing from ProductModelNumbers.FA403 "FA403" only in
        /// case: an ordinal comparison tells them apart, but a case-insensitive one does not.
        /// </summary>
        public static class OutputFormats
        {
            public const string Arbitrary = "arbitrary";
            public const string Security = "security";
            public const string FA403 = "fa403";
            public const string Unknown = "unknown";
        }

        /// <summary>
        /// Each model value matches its constant name letter for letter, including underscores such
        /// as "Ex1224_ON"; None and Unknown are the exceptions, as lowercase "none" and "unknown".
        /// String == and string.Equals are ordinal and case-sensitive by default, so "ex1210" does
        /// not match Ex1210.
        /// </summary>
        public static class ProductModelNumbers
        {
            public const string Ex1210 = "Ex1210";
            public const string Ex1210EOL = "Ex1210EOL";
            public const string Ex1210SK = "Ex1210SK";          // safety kit
            public const string Ex1210W = "Ex1210W";
            public const string Ex1212 = "Ex1212";              // Ex1211 with EOL support
            public const string Ex1215 = "Ex1215";
            public const string Ex1215EOL = "Ex1215EOL";
            public const string Ex1215W = "Ex1215W";
            public const string Ex1215WEOL = "Ex1215WEOL";
            public const string Ex1216 = "Ex1216";              // Ex1216W with Reed
            public const string Ex1223D = "Ex1223D";
            public const string Ex1223S = "Ex1223S";
            public const string Ex1224 = "Ex1224";				// Ex1222
            public const string Ex1224_ON = "Ex1224_ON";		// Ex1222 @ 900 MHz
            public const string Ex1223SK = "Ex1223SK";          // safety kit
            public const string Ex1233D = "Ex1233D";
            public const string Ex1233S = "Ex1233S";
            public const string Ex1235D = "Ex1235D";
            public const string Ex1235S = "Ex1235S";
            public const string Ex1236D = "Ex1236D";
            public const string Ex1238D = "Ex1238D";
            public const string Ex1240 = "Ex1240";
            public const string Ex1242 = "Ex1242";              // Ex1241 with EOL support
            public const string Ex1247 = "Ex1247";
            public const string Ex1249 = "Ex1249";
            public const string Ex1254 = "Ex1254";
            public const string Ex1260 = "Ex1260";              // Leak detector (Submetering)
            public const string Ex1261 = "Ex1261";
            public const string Ex1262 = "Ex1262";
            public const string Ex1265 = "Ex1265";
            public const string Ex1501 = "Ex1501";
            public const string Ex1501_EXT = "Ex1501_EXT";
            public const string Ex1501_XL = "Ex1501_XL";
            public const string Ex1550 = "Ex1550";
            public const string Ex1702 = "Ex1702";              // Single Channel Analog w/ External Sensor
            public const string Ex1710 = "Ex1710";              // Voltage Input
            public const string Ex1721 = "Ex1721";              // Dual Channel Submetering
            public const string Ex1722 = "Ex1722";              // Dual Channel Submetering
            public const string Ex1723 = "Ex1723";              // Industrial Flow and Dual Input
            public const string Ex1941 = "Ex1941";              // Ex1501 wired version
            public const string Ex4000 = "Ex4000";
            public const string Ex5040B = "Ex5040B";
            public const string Ex6040B = "Ex6040B";
            public const string Ex6040 = "Ex6040";
            public const string Ex6540 = "Ex6540";				// aka Wall Repeater
            public const string FA403 = "FA403";
            public const string FA223S = "FA223S";
            public const string FA223D = "FA223D";
            public const string FA203S = "FA203S";
            public const string FA203D = "FA203D";
            public const string FA205S = "FA205S";
            public const string FA205D = "FA205D";
            public const string FA204 = "FA204";                // FA201 with Reed and EOL
            public const string FA210 = "FA210";
            public const string FA210M = "FA210M";              // FA200 with EOL
            public const string FA210W = "FA210W";              // FA200 with Reed
            public const string FA206I = "FA206I";
            public const string FA206B = "FA206B";
            public const string FA206C = "FA206C";
            public const string FA206DS = "FA206DS";
            public const string FA206S = "FA206S";
            public const string FA202 = "FA202";                // FA202 with Reed
            public const string FA207 = "FA207";                // FA204W with Reed
            public const string FA209 = "FA209";                // FA203 with EOL
            public const string FA250 = "FA250";
            public const string FA5200H = "FA5200H";
            public const string FA5200M = "FA5200M";
            public const string FA5201 = "FA5201";
            public const string FA5202 = "FA5202";
            public const string FA5230 = "FA5230";              // FA230 with Reed
            public const string FA570 = "FA570";
            public const string FA5570 = "FA5570";
            public const string FA5570_CONV = "FA5570_CONV";
            public const string FA5535 = "FA5535";
            public const string FA5525 = "FA5525";
            public const string None = "none";
            public const string Unknown = "unknown";
        }

        /// <summary>
        /// Every value equals the ConfigActions member of the same name, and there is no
        /// "rpt-status" entry.
        /// </summary>
        internal static class ReportTypes
        {
            internal const string ReportRepeaterConfig = "rpt-rptr-cfg";
            internal const string ReportMultiplexerInfo = "rpt-mux-info";
            internal const string ReportInteraction = "rpt-interact";
            internal const string ReportOptions = "rpt-opts";
            internal const string ReportRfParameters = "rpt-rf";
            internal const string Unknown = "unknown";
            internal const string FA403FlagsMain = "fa403-mflags";
            internal const string FA403Options = "fa403-opts";
            internal const string FA403Screening = "fa403-scr";
            internal const string FA403FlagsSystem = "fa403-sysflgs";
            internal const string FA403Locks = "fa403-locks";
        }

        /// <summary>
        /// Intervals as float seconds, going by the names: HalfSecond is 0.5 and QuarterHour is 15
        /// × 60 = 900. MeasureOnSend is 0, the only value that is not positive, and it equals
        /// default(float).
        /// </summary>
        public static class SensorMeasurementIntervals
		{
			public const float MeasureOnSend = 0;
			public const float HalfSecond = 0.5f;
			public const float Second = 1;
			public const float FiveSeconds = 5;
			public const float HalfMinute = 30;
			public const float Minute = 60;
			public const float FiveMinutes = 300;
			public const float QuarterHour = 900;
		}

		/// <summary>
		/// All three two-way values start with "two-way", so a "two-way" prefix test matches
		/// TwoWay, TwoWayBattery and TwoWayOther together.
		/// </summary>
		public static class SourceRadios
		{
			public const string OneWay = "one-way";
			public const string TwoWay = "two-way";
			public const string TwoWayBattery = "two-way-bat";
			public const string TwoWayOther = "two-way-other";
		}

		/// <summary>
		/// Parser "parser" equals GatewayNames.SystemEvents.Parser, and Timeout "timeout" equals
		/// MessageErrors.OperationTimedOut. The last four are internal.
		/// </summary>
		public static class Statuses
		{
			public const string Received = "rcvd";
			public const string Unsent = "unsent";
			public const string Pending = "pending";
			public const string Sent = "sent";
			public const string Failed = "failed";
			public const string Timeout = "timeout";
            public const string Rejected = "rejected";
			public const string Waiting = "waiting";
			internal const string Processed = "processed";
			internal const string Unauthorized = "unauth";
			internal const string Authorized = "auth";
			internal const string Parser = "parser";
		}

        public static class TemperatureUnits
        {
            public const string Celsius = "celsius";
            public const string Fahrenheit = "fahrenheit";
        }

        /// <summary>
        /// Frequencies as float seconds, going by the names: TwoMinutes is 2 × 60 = 120 and
        /// HalfHour is 30 × 60 = 1800. Unlike SensorMeasurementIntervals there is no 0 entry; the
        /// smallest is TenSeconds at 10.
        /// </summary>
        public static class TransmitMeasurementFrequencys
        {
            public const float TenSeconds = 10;
            public const float HalfMinute = 30;
            public const float Minute = 60;
            public const float TwoMinutes = 120;
            public const float FiveMinutes = 300;
            public const float TenMinutes = 600;
            public const float QuarterHour = 900;
            public const float HalfHour = 1800;
        }
	}
}
