/*
 * Defines the repeater status view, the per-model defaults and the string names used as status
 * keys, config keys, kind names, events and report actions. RepeaterStatus reads values out of a
 * keyed record using the same strings that RepeaterNames.Configs and RepeaterNames.Statuses
 * publish. Each model's defaults class runs after the RepeaterDefaults constructor, so it can
 * overwrite the market id and add its model number and the fields it reports. Only Ex5040BDefaults
 * fills the config option groups; the FA models leave them empty and list three status fields.
 */
namespace Zenvatec.EchoStream.Framework.Networks.Infrastructures
{
	public sealed class RepeaterEventInfo
	:EndPoints.EndPointEventInfo
	{
		public RepeaterStatus Status { get { return (RepeaterStatus)this["status"]; } }
	}

	public sealed class RepeaterStatus
	:EndPoints.EndPointStatus
	{
		public RepeaterStatus()
		{
		}

		/// <summary>
		/// Passes the original to the base copy constructor; this class adds no fields of its own.
		/// </summary>
		public RepeaterStatus(RepeaterStatus original)
		:base(original)
		{
		}
		//Configs
		public uint? CheckInRfInterval { get { return (uint?)this["chk_in_rf"]; } }
		/// <summary>
		/// A stored value that is not a List&lt;string&gt; makes this cast throw
		/// InvalidCastException.
		/// </summary>
		public System.Collections.Generic.List<string> ScreeningMarketIds { get { return (System.Collections.Generic.List<string>)this["mids"]; } }
		internal uint? MinimumNetworkMaintenanceSignalLevel { get { return (uint?)this["maint_min"]; } }
		internal uint? MinimumSignalLevel { get { return (uint?)this["sig_min"]; } }
		internal uint? MinimumSignOnLevel { get { return (uint?)this["sign_on_min"]; } }
		public uint? NetworkId { get { return (uint?)this["nid"]; } }
		internal bool? RedundantMessageScreening { get { return (bool?)this["redun_on"]; } }
		internal uint? SaturationSuppressionTiming { get { return (uint?)this["sat_sup_time"]; } }
		internal bool? Survey { get { return (bool?)this["survey_on"]; } }
		internal bool? Trace { get { return (bool?)this["trace_on"]; } }
		//Statuses
		public bool? IsJammed { get { return (bool?)this["jam"]; } }
		public bool? IsTampered { get { return (bool?)this["tamper"]; } }
		public bool? IsLowBattery { get { return (bool?)this["low_bat"]; } }
		public bool? IsReset { get { return (bool?)this["reset"]; } }
		public bool? IsNoAc { get { return (bool?)this["no_ac"]; } }
	}

    internal class RepeaterDefaults
	:EndPoints.EndPointDefaults
	{
		public Support.Strings ConfigOptions { get { return configOptions; } }
		public Support.Strings TimingConfigOptions { get { return timingConfigOptions; } }
		public Support.Strings SyncConfigOptions { get { return syncConfigOptions; } }
		public Support.Strings RfConfigOptions { get { return rfConfigOptions; } }
		public Support.Strings OtherConfigOptions { get { return otherConfigOptions; } }
		public Support.Strings GatewayConfigOptions { get { return gatewayConfigOptions; } }
		public Support.Strings StatusFields { get { return statusFields; } }
		/// <summary>
		/// Fixed at 5; Ex5040B.queueUpdate refuses a "mids" list shorter than this and reads
		/// exactly this many entries.
		/// </summary>
		public int MarketIdCount { get { return 5; } }
        protected Support.Strings configOptions= new Support.Strings();
        protected Support.Strings timingConfigOptions= new Support.Strings();
        protected Support.Strings syncConfigOptions= new Support.Strings();
        protected Support.Strings rfConfigOptions= new Support.Strings();
        protected Support.Strings otherConfigOptions= new Support.Strings();
        protected Support.Strings gatewayConfigOptions= new Support.Strings();
        
        protected Support.Strings statusFields= new Support.Strings();

        /// <summary>
        /// Sets the market id and message class that every model starts with; the FA defaults below
        /// overwrite marketId because their constructors run after this one.
        /// </summary>
        public RepeaterDefaults()
		{
			marketId= "network";
			messageClass= "repeater";
		}
	}

	internal sealed class Ex5040BDefaults
	:RepeaterDefaults
	{
		public Ex5040BDefaults()
		{
			productModelNumber= "Ex5040B";
            // Each group is filled first and then copied into ConfigOptions with ToArray, so
            // ConfigOptions ends up holding all 12 keys: timing, then RF, then other, then
            // gateway.
            TimingConfigOptions.AddRange(new [] {"chk_in_rf", "sat_sup_time", "nghbr_time"});
            ConfigOptions.AddRange(TimingConfigOptions.ToArray());
            RfConfigOptions.AddRange(new [] {"sig_min", "sign_on_min", "maint_min"});
            ConfigOptions.AddRange(RfConfigOptions.ToArray());
            // "sync_on" sits in the other group, so Ex5040B sends it with cfg_action "options".
            OtherConfigOptions.AddRange(new [] {"survey_on", "redun_on", "sync_on", "trace_on"});
            ConfigOptions.AddRange(OtherConfigOptions.ToArray());
            // These two keys are not handled through fillMessage; queueUpdate gives "mids" and
            // "nid" their own branches.
            GatewayConfigOptions.AddRange(new [] {"mids", "nid"});
            ConfigOptions.AddRange(GatewayConfigOptions.ToArray());

            // Five status fields here, compared with the three the FA models report, which leave
            // out "jam" and "no_ac".
            statusFields.AddRange(new  [] {"jam", "low_bat", "tamper", "reset", "no_ac"});
        }
	}

	internal sealed class FA570Defaults
	:RepeaterDefaults
	{
		public FA570Defaults()
		{
			// Overwrites the "network" market id set in the RepeaterDefaults constructor.
			marketId= "security";
			productModelNumber= "FA570";
            statusFields.AddRange(new [] {"low_bat", "tamper", "reset"});
		}
	}

	internal sealed class FA5570Defaults
	:RepeaterDefaults
	{
		public FA5570Defaults()
		{
			marketId= "submeter";
			productModelNumber= "FA5570";
            statusFields.AddRange(new [] {"low_bat", "tamper", "reset"});
		}
	}

	internal sealed class FA5570_CONVDefaults
	:RepeaterDefaults
	{
		public FA5570_CONVDefaults()
		{
			marketId= "security";
			productModelNumber= "FA5570_CONV";
            statusFields.AddRange(new [] {"low_bat", "tamper", "reset"});
		}
	}

	internal sealed class FA5535Defaults
	:RepeaterDefaults
	{
		public FA5535Defaults()
		{
			marketId= "submeter";
			productModelNumber= "FA5535";
            statusFields.AddRange(new [] {"low_bat", "tamper", "reset"});
		}
	}

	internal sealed class FA5525Defaults
	:RepeaterDefaults
	{
		public FA5525Defaults()
		{
			marketId= "security";
			productModelNumber= "FA5525";
            statusFields.AddRange(new [] {"low_bat", "tamper", "reset"});
		}
	}

	public class RepeaterNames
	{
		public class Configs
		{
			/// <summary>
			/// These strings are the same keys RepeaterStatus reads and Ex5040BDefaults lists, so
			/// changing one here without the other breaks the lookup.
			/// </summary>
			public const string ScreeningMarketIds= "mids";
			public const string NetworkId= "nid";
			public const string CheckInRfInterval= "chk_in_rf";
            internal const string Survey= "survey_on";
            internal const string RedundantMessageScreening= "redun_on";
            internal const string Trace= "trace_on";
            internal const string SaturationSuppressionTiming= "sat_sup_time";
            internal const string MinimumSignalLevel= "sig_min";
            internal const string MinimumSignOnLevel= "sign_on_min";
            internal const string MinimumNetworkMaintenanceSignalLevel= "maint_min";
            /// <summary>
            /// These last two have no matching property on RepeaterStatus.
            /// </summary>
            internal const string RepeaterSync= "sync_on";
            internal const string RepeaterNeighborRebuildTimeout= "nghbr_time";
		}

		public class Statuses
		{
			public const string IsJammed= "jam";
			public const string IsTampered= "tamper";
			public const string IsReset= "reset";
			public const string IsLowBattery= "low_bat";
			public const string IsNoAc= "no_ac";
		}

		public static class Kinds
        {
		    public const string Unknown= "unknown";
        
            /// <summary>
            /// Each kind is worked out from the class's Type on every read by calling
            /// Info.ClassName, not stored as a constant.
            /// </summary>
            public static string Ex5040B
            {get {return Info.ClassName(typeof(Ex5040B));}}
        
            public static string FA570
            {get {return Info.ClassName(typeof(FA570));}}
        
            public static string FA5570
            {get {return Info.ClassName(typeof(FA5570));}}
        
            public static string FA5570_CONV
            {get {return Info.ClassName(typeof(FA5570_CONV));}}
        
            public static string FA5535
            {get {return Info.ClassName(typeof(FA5535));}}
        
            public static string FA5525
            {get {return Info.ClassName(typeof(FA5525));}}
        }

		public static class Events
        {
		    /// <summary>
		    /// The status-change event names reuse the same strings as the status keys in Statuses.
		    /// </summary>
		    public const string TamperStatusChanged= "tamper";
		    public const string JamStatusChanged= "jam";
		    public const string LowBatteryStatusChanged= "low_bat";
		    public const string ResetStatusChanged= "reset";
		    public const string NoAcStatusChanged= "no_ac";
		    public const string ConfigChanged= "config";
		    public const string ReadyChanged= "ready";
		    public const string CheckedIn= "check-in";

		    public const string AddedEndPoint= "add";
		    public const string RemovedEndPoint= "remove";
        }

		public static class Reports
        {
		    /// <summary>
		    /// These match the cfg_action values that Ex5040B and FARepeater send, and both begin
		    /// with "rpt-", the prefix that requestIsReport tests for.
		    /// </summary>
		    public const string ReportRepeaterConfig= "rpt-rptr-cfg";
		    public const string ReportStatus= "rpt-status";
        }
	}
}
