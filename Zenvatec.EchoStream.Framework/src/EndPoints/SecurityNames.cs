/*
 * Supplies the fixed strings that identify security endpoints: kind names derived from endpoint
 * types, event type strings and status field keys. The per-model defaults classes draw on Statuses
 * when they fill statusFields; for example, Ex1254Defaults adds the alarm B, C and D keys, while
 * most other models add only the tamper key. Each of the first ten Events strings has the same
 * value as a Statuses key, so a status key can double as its event type. Check-in, add and remove
 * have no status counterpart.
 */
namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>
    /// Grouped into three nested classes so callers write SecurityNames.Statuses.IsTampered, and
    /// the same short names can recur in SubmeteringNames without clashing.
    /// </summary>
    public static class SecurityNames
    {
        /// <summary>
        /// Each property calls Info.ClassName on every read instead of caching the result. None of
        /// them can be const, because the value comes from a method call.
        /// </summary>
        public static class Kinds // Update SecurityDefaults with any kinds names added or removed.
        {
            /// <summary>
            /// The only kind given as a literal rather than derived from a type, which is why it
            /// alone is a const.
            /// </summary>
            public const string Unknown               = "unknown";
            /// <summary>
            /// Pattern for every entry below: the property name matches the type passed to typeof,
            /// so a new model needs both its type and a matching line here.
            /// </summary>
            public static string Ex1210               { get { return Info.ClassName( typeof( Ex1210     ) ); } }
            public static string Ex1210EOL            { get { return Info.ClassName( typeof( Ex1210EOL  ) ); } }
            public static string Ex1210SK             { get { return Info.ClassName( typeof( Ex1210SK   ) ); } }
            public static string Ex1210W              { get { return Info.ClassName( typeof( Ex1210W    ) ); } }
            public static string Ex1212               { get { return Info.ClassName( typeof( Ex1212     ) ); } }
            public static string Ex1215               { get { return Info.ClassName( typeof( Ex1215     ) ); } }
            public static string Ex1215EOL            { get { return Info.ClassName( typeof( Ex1215EOL  ) ); } }
            public static string Ex1215W              { get { return Info.ClassName( typeof( Ex1215W    ) ); } }
            public static string Ex1215WEOL           { get { return Info.ClassName( typeof( Ex1215WEOL ) ); } }
            public static string Ex1216               { get { return Info.ClassName( typeof( Ex1216     ) ); } }
            public static string Ex1223D              { get { return Info.ClassName( typeof( Ex1223D    ) ); } }
            public static string Ex1223S              { get { return Info.ClassName( typeof( Ex1223S    ) ); } }
            public static string Ex1223SK             { get { return Info.ClassName( typeof( Ex1223SK   ) ); } }
            public static string Ex1224               { get { return Info.ClassName( typeof( Ex1224     ) ); } }
            public static string Ex1224_ON            { get { return Info.ClassName( typeof( Ex1224_ON  ) ); } }
            public static string Ex1233D              { get { return Info.ClassName( typeof( Ex1233D    ) ); } }
            public static string Ex1233S              { get { return Info.ClassName( typeof( Ex1233S    ) ); } }
            public static string Ex1235D              { get { return Info.ClassName( typeof( Ex1235D    ) ); } }
            public static string Ex1235S              { get { return Info.ClassName( typeof( Ex1235S    ) ); } }
            public static string Ex1236D              { get { return Info.ClassName( typeof( Ex1236D    ) ); } }
            public static string Ex1238D              { get { return Info.ClassName( typeof( Ex1238D    ) ); } }
            public static string Ex1240               { get { return Info.ClassName( typeof( Ex1240     ) ); } }
            public static string Ex1242               { get { return Info.ClassName( typeof( Ex1242     ) ); } }
            /// <summary>
            /// From here on, each entry has a defaults class in this namespace with the same model
            /// text, such as Ex1247Defaults setting productModelNumber to "Ex1247".
            /// </summary>
            public static string Ex1247               { get { return Info.ClassName( typeof( Ex1247     ) ); } }
            public static string Ex1249               { get { return Info.ClassName( typeof( Ex1249     ) ); } }
            public static string Ex1254               { get { return Info.ClassName( typeof( Ex1254     ) ); } }
            public static string Ex1260               { get { return Info.ClassName( typeof( Ex1260     ) ); } }
            public static string Ex1261               { get { return Info.ClassName( typeof( Ex1261     ) ); } }
            public static string Ex1262               { get { return Info.ClassName( typeof( Ex1262     ) ); } }
            public static string Ex1265               { get { return Info.ClassName( typeof( Ex1265     ) ); } }
            public static string Ex1941               { get { return Info.ClassName( typeof( Ex1941     ) ); } }
            public static string FA223S               { get { return Info.ClassName( typeof( FA223S     ) ); } }
            public static string FA223D               { get { return Info.ClassName( typeof( FA223D     ) ); } }
            public static string FA203S               { get { return Info.ClassName( typeof( FA203S     ) ); } }
            public static string FA203D               { get { return Info.ClassName( typeof( FA203D     ) ); } }
            public static string FA205S               { get { return Info.ClassName( typeof( FA205S     ) ); } }
            public static string FA205D               { get { return Info.ClassName( typeof( FA205D     ) ); } }
            public static string FA204                { get { return Info.ClassName( typeof( FA204      ) ); } }
            public static string FA210                { get { return Info.ClassName( typeof( FA210      ) ); } }
            public static string FA210M               { get { return Info.ClassName( typeof( FA210M     ) ); } }
            public static string FA210W               { get { return Info.ClassName( typeof( FA210W     ) ); } }
            public static string FA206I               { get { return Info.ClassName( typeof( FA206I     ) ); } }
            public static string FA206B               { get { return Info.ClassName( typeof( FA206B     ) ); } }
            public static string FA206C               { get { return Info.ClassName( typeof( FA206C     ) ); } }
            public static string FA206DS              { get { return Info.ClassName( typeof( FA206DS    ) ); } }
            public static string FA206S               { get { return Info.ClassName( typeof( FA206S     ) ); } }
            public static string FA202                { get { return Info.ClassName( typeof( FA202      ) ); } }
            public static string FA207                { get { return Info.ClassName( typeof( FA207      ) ); } }
            public static string FA209                { get { return Info.ClassName( typeof( FA209      ) ); } }
            public static string FA250                { get { return Info.ClassName( typeof( FA250      ) ); } }
        }

        /// <summary>
        /// The first ten values mirror status keys one for one; for example, TamperStatusChanged
        /// and IsTampered are both "tamper". Code that raises an event per changed status can
        /// therefore pass the status key as the event type.
        /// </summary>
        public static class Events // Update SecurityDefaults.eventTypes list with any events added or removed.
        {
            public const string EndOfLineTamperStatusChanged = "eol_tamper";
            public const string CleaningNeededStatusChanged  = "clean_me";
            public const string AlarmDStatusChanged          = "alarm_d";
            public const string AlarmCStatusChanged          = "alarm_c";
            public const string AlarmBStatusChanged          = "alarm_b";
            public const string AlarmAStatusChanged          = "alarm_a";
            public const string AlarmReedStatusChanged       = "alarm_reed";
            public const string LowBatteryStatusChanged      = "low_bat";
            public const string TamperStatusChanged          = "tamper";
            public const string ResetStatusChanged           = "reset";
            /// <summary>
            /// CheckedIn, AddedEndPoint and RemovedEndPoint have no status key. Check-in uses a
            /// hyphen where the others use underscores, so it cannot be built from a status name.
            /// </summary>
            public const string CheckedIn                    = "check-in";
            /// <summary>
            /// "add" and "remove" equal the action strings that Submetering.processEndPointsChange
            /// compares against, and its own event names reuse the same values.
            /// </summary>
            public const string AddedEndPoint                = "add";
            public const string RemovedEndPoint              = "remove";
        }

        /// <summary>
        /// Status field keys that defaults classes pick from for statusFields. The trailing note
        /// names transitoryStatusFields as a second list that must also track any change here.
        /// </summary>
        public static class Statuses // Update SecurityDefaults.statusFields and SecurityDefaults.transitoryStatusFields list with any statuses added or removed.
        {
            /// <summary>
            /// Values must stay distinct within this class, because two keys with the same string
            /// would read and write one status slot.
            /// </summary>
            public const string IsEndOfLineTampered   = "eol_tamper";
            public const string IsCleaningNeeded      = "clean_me";
            public const string IsAlarmD              = "alarm_d";
            public const string IsAlarmC              = "alarm_c";
            public const string IsAlarmB              = "alarm_b";
            public const string IsAlarmA              = "alarm_a";
            public const string IsAlarmReed           = "alarm_reed";
            public const string IsLowBattery          = "low_bat";
            /// <summary>
            /// The key most defaults classes register. Ex1254Defaults is the one shown that leaves
            /// it out, registering alarm B, C and D instead.
            /// </summary>
            public const string IsTampered            = "tamper";
            /// <summary>
            /// Shares "reset" with SubmeteringNames.Statuses.IsReset, which
            /// Submetering.processMessage reads to accept a device during registration.
            /// </summary>
            public const string IsReset               = "reset";
        }
    }
}
