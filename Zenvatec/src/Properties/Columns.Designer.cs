namespace Zenvatec.Properties
{
    /// <summary>
    /// A strongly-typed resource class for looking up localized column captions.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Columns
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Columns()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zenvatec.Properties.Columns", typeof(Columns).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AccessKeyExpires
        {
            get { return ResourceManager.GetString("AccessKeyExpires", resourceCulture); }
        }

        internal static string AccessKeyHistoryCreated
        {
            get { return ResourceManager.GetString("AccessKeyHistoryCreated", resourceCulture); }
        }

        internal static string AccessKeyHistoryExpires
        {
            get { return ResourceManager.GetString("AccessKeyHistoryExpires", resourceCulture); }
        }

        internal static string AccessKeyHistoryIsTakeover
        {
            get { return ResourceManager.GetString("AccessKeyHistoryIsTakeover", resourceCulture); }
        }

        internal static string AccessKeyHistoryName
        {
            get { return ResourceManager.GetString("AccessKeyHistoryName", resourceCulture); }
        }

        internal static string AccessKeyHistoryNetwork
        {
            get { return ResourceManager.GetString("AccessKeyHistoryNetwork", resourceCulture); }
        }

        internal static string AccessKeyHistoryNotes
        {
            get { return ResourceManager.GetString("AccessKeyHistoryNotes", resourceCulture); }
        }

        internal static string AccessKeyHistoryProperties
        {
            get { return ResourceManager.GetString("AccessKeyHistoryProperties", resourceCulture); }
        }

        internal static string AccessKeyHistoryRole
        {
            get { return ResourceManager.GetString("AccessKeyHistoryRole", resourceCulture); }
        }

        internal static string AccessKeyName
        {
            get { return ResourceManager.GetString("AccessKeyName", resourceCulture); }
        }

        internal static string AccessKeyNetwork
        {
            get { return ResourceManager.GetString("AccessKeyNetwork", resourceCulture); }
        }

        internal static string AccessKeyNetworkKey
        {
            get { return ResourceManager.GetString("AccessKeyNetworkKey", resourceCulture); }
        }

        internal static string AccessKeyNotes
        {
            get { return ResourceManager.GetString("AccessKeyNotes", resourceCulture); }
        }

        internal static string AccessKeyProperties
        {
            get { return ResourceManager.GetString("AccessKeyProperties", resourceCulture); }
        }

        internal static string AccessKeyRole
        {
            get { return ResourceManager.GetString("AccessKeyRole", resourceCulture); }
        }

        internal static string AccessKeySystemKey
        {
            get { return ResourceManager.GetString("AccessKeySystemKey", resourceCulture); }
        }

        internal static string AvailableReadsReadOn
        {
            get { return ResourceManager.GetString("AvailableReadsReadOn", resourceCulture); }
        }

        internal static string AvailableReadsSelected
        {
            get { return ResourceManager.GetString("AvailableReadsSelected", resourceCulture); }
        }

        internal static string BuildingsBuildingName
        {
            get { return ResourceManager.GetString("BuildingsBuildingName", resourceCulture); }
        }

        internal static string BuildingsNotes
        {
            get { return ResourceManager.GetString("BuildingsNotes", resourceCulture); }
        }

        internal static string BuildingsNumberOfUnits
        {
            get { return ResourceManager.GetString("BuildingsNumberOfUnits", resourceCulture); }
        }

        internal static string BuildingsRegistered
        {
            get { return ResourceManager.GetString("BuildingsRegistered", resourceCulture); }
        }

        internal static string BuildingsUnregistered
        {
            get { return ResourceManager.GetString("BuildingsUnregistered", resourceCulture); }
        }

        internal static string CheckinMonitorBuildingRepeater
        {
            get { return ResourceManager.GetString("CheckinMonitorBuildingRepeater", resourceCulture); }
        }

        internal static string CheckinMonitorImc
        {
            get { return ResourceManager.GetString("CheckinMonitorImc", resourceCulture); }
        }

        internal static string CheckinMonitorMeterModel
        {
            get { return ResourceManager.GetString("CheckinMonitorMeterModel", resourceCulture); }
        }

        internal static string CheckinMonitorRead
        {
            get { return ResourceManager.GetString("CheckinMonitorRead", resourceCulture); }
        }

        internal static string CheckinMonitorSignalLevel
        {
            get { return ResourceManager.GetString("CheckinMonitorSignalLevel", resourceCulture); }
        }

        internal static string CheckinMonitorSignalMargin
        {
            get { return ResourceManager.GetString("CheckinMonitorSignalMargin", resourceCulture); }
        }

        internal static string CheckinMonitorStatus
        {
            get { return ResourceManager.GetString("CheckinMonitorStatus", resourceCulture); }
        }

        internal static string CheckinMonitorTimeStamp
        {
            get { return ResourceManager.GetString("CheckinMonitorTimeStamp", resourceCulture); }
        }

        internal static string CheckinMonitorTransmitterCount
        {
            get { return ResourceManager.GetString("CheckinMonitorTransmitterCount", resourceCulture); }
        }

        internal static string CheckinMonitorTransmitterID
        {
            get { return ResourceManager.GetString("CheckinMonitorTransmitterID", resourceCulture); }
        }

        internal static string CheckinMonitorTransmitterModel
        {
            get { return ResourceManager.GetString("CheckinMonitorTransmitterModel", resourceCulture); }
        }

        internal static string CheckinMonitorUnit
        {
            get { return ResourceManager.GetString("CheckinMonitorUnit", resourceCulture); }
        }

        internal static string CheckinMonitorUtilityType
        {
            get { return ResourceManager.GetString("CheckinMonitorUtilityType", resourceCulture); }
        }

        internal static string ComPortSnifferBuildingRepeater
        {
            get { return ResourceManager.GetString("ComPortSnifferBuildingRepeater", resourceCulture); }
        }

        internal static string ComPortSnifferRead
        {
            get { return ResourceManager.GetString("ComPortSnifferRead", resourceCulture); }
        }

        internal static string ComPortSnifferSignalLevel
        {
            get { return ResourceManager.GetString("ComPortSnifferSignalLevel", resourceCulture); }
        }

        internal static string ComPortSnifferSignalMargin
        {
            get { return ResourceManager.GetString("ComPortSnifferSignalMargin", resourceCulture); }
        }

        internal static string ComPortSnifferStatus
        {
            get { return ResourceManager.GetString("ComPortSnifferStatus", resourceCulture); }
        }

        internal static string ComPortSnifferTimeStamp
        {
            get { return ResourceManager.GetString("ComPortSnifferTimeStamp", resourceCulture); }
        }

        internal static string ComPortSnifferTransmitterCount
        {
            get { return ResourceManager.GetString("ComPortSnifferTransmitterCount", resourceCulture); }
        }

        internal static string ComPortSnifferTransmitterID
        {
            get { return ResourceManager.GetString("ComPortSnifferTransmitterID", resourceCulture); }
        }

        internal static string ComPortSnifferTransmitterModel
        {
            get { return ResourceManager.GetString("ComPortSnifferTransmitterModel", resourceCulture); }
        }

        internal static string ComPortSnifferUnit
        {
            get { return ResourceManager.GetString("ComPortSnifferUnit", resourceCulture); }
        }

        internal static string ComPortSnifferUtilityType
        {
            get { return ResourceManager.GetString("ComPortSnifferUtilityType", resourceCulture); }
        }

        internal static string ExceptionLogBuilding
        {
            get { return ResourceManager.GetString("ExceptionLogBuilding", resourceCulture); }
        }

        internal static string ExceptionLogCondition
        {
            get { return ResourceManager.GetString("ExceptionLogCondition", resourceCulture); }
        }

        internal static string ExceptionLogID
        {
            get { return ResourceManager.GetString("ExceptionLogID", resourceCulture); }
        }

        internal static string ExceptionLogRepeater
        {
            get { return ResourceManager.GetString("ExceptionLogRepeater", resourceCulture); }
        }

        internal static string ExceptionLogTimeStamp
        {
            get { return ResourceManager.GetString("ExceptionLogTimeStamp", resourceCulture); }
        }

        internal static string ExceptionLogType
        {
            get { return ResourceManager.GetString("ExceptionLogType", resourceCulture); }
        }

        internal static string ExceptionLogUnit
        {
            get { return ResourceManager.GetString("ExceptionLogUnit", resourceCulture); }
        }

        internal static string GroupName
        {
            get { return ResourceManager.GetString("GroupName", resourceCulture); }
        }

        internal static string IsValid
        {
            get { return ResourceManager.GetString("IsValid", resourceCulture); }
        }

        internal static string NetworkNetworkKey
        {
            get { return ResourceManager.GetString("NetworkNetworkKey", resourceCulture); }
        }

        internal static string NetworkRbc
        {
            get { return ResourceManager.GetString("NetworkRbc", resourceCulture); }
        }

        internal static string Other
        {
            get { return ResourceManager.GetString("Other", resourceCulture); }
        }

        internal static string PropertyListCanAccessNetwork
        {
            get { return ResourceManager.GetString("PropertyListCanAccessNetwork", resourceCulture); }
        }

        internal static string PropertyListCheckinLatest
        {
            get { return ResourceManager.GetString("PropertyListCheckinLatest", resourceCulture); }
        }

        internal static string PropertyListCheckinPercentage
        {
            get { return ResourceManager.GetString("PropertyListCheckinPercentage", resourceCulture); }
        }

        internal static string PropertyListCity
        {
            get { return ResourceManager.GetString("PropertyListCity", resourceCulture); }
        }

        internal static string PropertyListCreated
        {
            get { return ResourceManager.GetString("PropertyListCreated", resourceCulture); }
        }

        internal static string PropertyListModemNumber
        {
            get { return ResourceManager.GetString("PropertyListModemNumber", resourceCulture); }
        }

        internal static string PropertyListModified
        {
            get { return ResourceManager.GetString("PropertyListModified", resourceCulture); }
        }

        internal static string PropertyListNetwork
        {
            get { return ResourceManager.GetString("PropertyListNetwork", resourceCulture); }
        }

        internal static string PropertyListPropertyID
        {
            get { return ResourceManager.GetString("PropertyListPropertyID", resourceCulture); }
        }

        internal static string PropertyListSiteName
        {
            get { return ResourceManager.GetString("PropertyListSiteName", resourceCulture); }
        }

        internal static string PropertyListState
        {
            get { return ResourceManager.GetString("PropertyListState", resourceCulture); }
        }

        internal static string PropertyListTapWatchCom
        {
            get { return ResourceManager.GetString("PropertyListTapWatchCom", resourceCulture); }
        }

        internal static string ReadsBuilding
        {
            get { return ResourceManager.GetString("ReadsBuilding", resourceCulture); }
        }

        internal static string ReadsCount
        {
            get { return ResourceManager.GetString("ReadsCount", resourceCulture); }
        }

        internal static string ReadsCountFactor
        {
            get { return ResourceManager.GetString("ReadsCountFactor", resourceCulture); }
        }

        internal static string ReadsImc
        {
            get { return ResourceManager.GetString("ReadsImc", resourceCulture); }
        }

        internal static string ReadsMeterId
        {
            get { return ResourceManager.GetString("ReadsMeterId", resourceCulture); }
        }

        internal static string ReadsMeterModel
        {
            get { return ResourceManager.GetString("ReadsMeterModel", resourceCulture); }
        }

        internal static string ReadsReceived
        {
            get { return ResourceManager.GetString("ReadsReceived", resourceCulture); }
        }

        internal static string ReadsStatus
        {
            get { return ResourceManager.GetString("ReadsStatus", resourceCulture); }
        }

        internal static string ReadsTimeStamp
        {
            get { return ResourceManager.GetString("ReadsTimeStamp", resourceCulture); }
        }

        internal static string ReadsTotalFlow
        {
            get { return ResourceManager.GetString("ReadsTotalFlow", resourceCulture); }
        }

        internal static string ReadsTxID
        {
            get { return ResourceManager.GetString("ReadsTxID", resourceCulture); }
        }

        internal static string ReadsTxModel
        {
            get { return ResourceManager.GetString("ReadsTxModel", resourceCulture); }
        }

        internal static string ReadsUnit
        {
            get { return ResourceManager.GetString("ReadsUnit", resourceCulture); }
        }

        internal static string ReadsUtilityType
        {
            get { return ResourceManager.GetString("ReadsUtilityType", resourceCulture); }
        }

        internal static string RepeatersLocation
        {
            get { return ResourceManager.GetString("RepeatersLocation", resourceCulture); }
        }

        internal static string RepeatersModel
        {
            get { return ResourceManager.GetString("RepeatersModel", resourceCulture); }
        }

        internal static string RepeatersNotes
        {
            get { return ResourceManager.GetString("RepeatersNotes", resourceCulture); }
        }

        internal static string RepeatersSerialNumber
        {
            get { return ResourceManager.GetString("RepeatersSerialNumber", resourceCulture); }
        }

        internal static string SchedulerEventHistoryActualStart
        {
            get { return ResourceManager.GetString("SchedulerEventHistoryActualStart", resourceCulture); }
        }

        internal static string SchedulerEventHistoryEventType
        {
            get { return ResourceManager.GetString("SchedulerEventHistoryEventType", resourceCulture); }
        }

        internal static string SchedulerEventHistoryGroup
        {
            get { return ResourceManager.GetString("SchedulerEventHistoryGroup", resourceCulture); }
        }

        internal static string SchedulerEventHistoryMessage
        {
            get { return ResourceManager.GetString("SchedulerEventHistoryMessage", resourceCulture); }
        }

        internal static string SchedulerEventHistoryPropertyName
        {
            get { return ResourceManager.GetString("SchedulerEventHistoryPropertyName", resourceCulture); }
        }

        internal static string SchedulerEventHistoryStart
        {
            get { return ResourceManager.GetString("SchedulerEventHistoryStart", resourceCulture); }
        }

        internal static string SchedulerEventHistoryStatus
        {
            get { return ResourceManager.GetString("SchedulerEventHistoryStatus", resourceCulture); }
        }

        internal static string SchedulerGroupSelected
        {
            get { return ResourceManager.GetString("SchedulerGroupSelected", resourceCulture); }
        }

        internal static string SchedulerGroupsGroupViewGroupName
        {
            get { return ResourceManager.GetString("SchedulerGroupsGroupViewGroupName", resourceCulture); }
        }

        internal static string SchedulerGroupsGroupViewProperties
        {
            get { return ResourceManager.GetString("SchedulerGroupsGroupViewProperties", resourceCulture); }
        }

        internal static string SchedulerGroupsPropertyViewCity
        {
            get { return ResourceManager.GetString("SchedulerGroupsPropertyViewCity", resourceCulture); }
        }

        internal static string SchedulerGroupsPropertyViewGroups
        {
            get { return ResourceManager.GetString("SchedulerGroupsPropertyViewGroups", resourceCulture); }
        }

        internal static string SchedulerGroupsPropertyViewIPAddress
        {
            get { return ResourceManager.GetString("SchedulerGroupsPropertyViewIPAddress", resourceCulture); }
        }

        internal static string SchedulerGroupsPropertyViewModemNumber
        {
            get { return ResourceManager.GetString("SchedulerGroupsPropertyViewModemNumber", resourceCulture); }
        }

        internal static string SchedulerGroupsPropertyViewPropertyID
        {
            get { return ResourceManager.GetString("SchedulerGroupsPropertyViewPropertyID", resourceCulture); }
        }

        internal static string SchedulerGroupsPropertyViewSiteName
        {
            get { return ResourceManager.GetString("SchedulerGroupsPropertyViewSiteName", resourceCulture); }
        }

        internal static string SchedulerGroupsPropertyViewState
        {
            get { return ResourceManager.GetString("SchedulerGroupsPropertyViewState", resourceCulture); }
        }

        internal static string SchedulerToDoActualStart
        {
            get { return ResourceManager.GetString("SchedulerToDoActualStart", resourceCulture); }
        }

        internal static string SchedulerToDoEventType
        {
            get { return ResourceManager.GetString("SchedulerToDoEventType", resourceCulture); }
        }

        internal static string SchedulerToDoGroup
        {
            get { return ResourceManager.GetString("SchedulerToDoGroup", resourceCulture); }
        }

        internal static string SchedulerToDoPropertyName
        {
            get { return ResourceManager.GetString("SchedulerToDoPropertyName", resourceCulture); }
        }

        internal static string SchedulerToDoStart
        {
            get { return ResourceManager.GetString("SchedulerToDoStart", resourceCulture); }
        }

        internal static string SchedulerToDoStatus
        {
            get { return ResourceManager.GetString("SchedulerToDoStatus", resourceCulture); }
        }

        internal static string ServiceNotesNote
        {
            get { return ResourceManager.GetString("ServiceNotesNote", resourceCulture); }
        }

        internal static string ServiceNotesTimeStamp
        {
            get { return ResourceManager.GetString("ServiceNotesTimeStamp", resourceCulture); }
        }

        internal static string ServiceNotesUser
        {
            get { return ResourceManager.GetString("ServiceNotesUser", resourceCulture); }
        }

        internal static string UnitsBuildingName
        {
            get { return ResourceManager.GetString("UnitsBuildingName", resourceCulture); }
        }

        internal static string UnitsMeterCountFactor
        {
            get { return ResourceManager.GetString("UnitsMeterCountFactor", resourceCulture); }
        }

        internal static string UnitsMeterInitialMeterCount
        {
            get { return ResourceManager.GetString("UnitsMeterInitialMeterCount", resourceCulture); }
        }

        internal static string UnitsMeterModel
        {
            get { return ResourceManager.GetString("UnitsMeterModel", resourceCulture); }
        }

        internal static string UnitsMeterSerialNumber
        {
            get { return ResourceManager.GetString("UnitsMeterSerialNumber", resourceCulture); }
        }

        internal static string UnitsMeterUtilityType
        {
            get { return ResourceManager.GetString("UnitsMeterUtilityType", resourceCulture); }
        }

        internal static string UnitsNotes
        {
            get { return ResourceManager.GetString("UnitsNotes", resourceCulture); }
        }

        internal static string UnitsTransmitterModel
        {
            get { return ResourceManager.GetString("UnitsTransmitterModel", resourceCulture); }
        }

        internal static string UnitsTransmitterSerialNumber
        {
            get { return ResourceManager.GetString("UnitsTransmitterSerialNumber", resourceCulture); }
        }

        internal static string UnitsUnitName
        {
            get { return ResourceManager.GetString("UnitsUnitName", resourceCulture); }
        }
    }
}
