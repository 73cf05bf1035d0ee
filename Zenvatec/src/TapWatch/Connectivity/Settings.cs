/*
 * Holds fixed values only: a Connection enum naming five link kinds and, under
 * Zenvatec.Properties, static classes of string keys for docking positions, navigation groups,
 * tool commands, tab keys and tab page names, plus integer lengths grouped by grid and column. No
 * member holds state or runs code, so any constant can be read at any time and in any order.
 * Because every value is a const, each site that uses one has the literal compiled in directly.
 */
namespace Zenvatec.TapWatch.Connectivity
{
    /// <summary>
    /// Members take implicit values 0 through 4 in declaration order, so inserting or reordering a
    /// member changes the number behind every member after it.
    /// </summary>
    public enum Connection
    {
        /// <summary>
        /// Being the zero member, None is what an unassigned Connection field or
        /// default(Connection) holds.
        /// </summary>
        None,
        Serial,
        Direct,
        TapWatchCom,
        Modem,
    }
}

namespace Zenvatec.Properties
{
    /// <summary>
    /// Each key's string equals its member name exactly.
    /// </summary>
    public static class DockedLocationKey
    {
        public const string Bottom = "Bottom";
        public const string Floating = "Floating";
        public const string Left = "Left";
        public const string Right = "Right";
        public const string Top = "Top";
    }

    public static class Navigation
    {
        /// <summary>
        /// Group keys end in GroupKey while their values drop that suffix; for example,
        /// SchedulerGroupKey is the text Scheduler.
        /// </summary>
        public static class Groups
        {
            public const string PropertiesGroupKey = "Properties";
            public const string RolesAndAccessGroupKey = "RolesAndAccess";
            public const string SchedulerGroupKey = "Scheduler";
        }

        /// <summary>
        /// Values do not always match member names, so check the literal rather than the identifier
        /// when matching a tool key against incoming text.
        /// </summary>
        public static class Tools
        {
            public const string Context = "Context";
            public const string Edit = "Edit";
            public const string EditCopy = "Copy";
            public const string EditCut = "Cut";
            /// <summary>
            /// EditDelete holds DeleteText while EditDeleteItem holds Delete, so the shorter member
            /// name carries the longer value.
            /// </summary>
            public const string EditDelete = "DeleteText";
            public const string EditDeleteItem = "Delete";
            public const string EditPaste = "Paste";
            public const string File = "File";
            public const string FileConnect = "ConnectTo";
            public const string FileConnectCancelSynchronization = "CancelSynchronization";
            public const string FileConnectDisconnect = "Disconnect";
            public const string FileConnectSynchronize = "FileConnectSynchronize";
            public const string FileConnectEnableRF = "FileConnectEnableRF";
            /// <summary>
            /// Same text as FileImportExistingProperty below, so a string comparison against either
            /// constant matches both, and editing one literal leaves the other unchanged.
            /// </summary>
            public const string FileConnectToPropertyNotInList = "ConnectToPropertyNotInList";
            public const string FileExit = "Exit";
            public const string FileExport = "Export";
            public const string FileExportBackupProperty = "ExportBackupFile";
            /// <summary>
            /// InstallationSummary is also the value of Tab.Key.InstallationSummary, so the two
            /// keys are equal as strings.
            /// </summary>
            public const string FileExportInstallationSummaryReport = "InstallationSummary";
            public const string FileExportScheduleEventList = "ExportScheduleEventList";
            public const string FileExportScheduleGroupList = "ExportScheduleGroupList";
            public const string FileExportToExcel = "ExportCurrentToExcel";
            public const string FileImport = "Import";
            public const string FileImportExistingProperty = "ConnectToPropertyNotInList";
            public const string FileImportFromExcel = "FileImportFromExcel";
            public const string FileImportRestoreProperty = "ImportBackupFile";
            public const string FileImportTapWatch2Property = "ImportTapWatch2BAKFile";
            public const string FileManageGroups = "ManageGroups";
            public const string FileNew = "New";
            public const string FileNewEvent = "NewScheduleEvent";
            public const string FileNewGroup = "NewScheduleGroup";
            public const string FileNewItem = "NewItem";
            public const string FileNewServiceNote = "NewServiceNote";
            public const string FileRunEventNext = "RunAppointmentEventNext";
            public const string FileSecurity = "Security";
            public const string FileSecurityCreateGlobalAdminKey = "SecurityCreateGlobalAdminKey";
            public const string FileSecurityCreateZenvatecKeys = "SecurityCreateZenvatecKeys";
            public const string FileSecurityCreateEvvimexAdminKey = "SecurityCreateEvvimexAdminKey";
            public const string FileSecurityImportNetworkKey = "SecurityImportNetworkKey";
            public const string FileSecurityCreateKey = "SecurityCreateKey";
            public const string FileSecurityCreateNetworkAdminKey = "SecurityCreateNetworkAdminKey";
            public const string FileSecurityCreateTakeoverKey = "SecurityCreateTakeoverKey";
            public const string FileSecurityImportKey = "SecurityImportKey";
            public const string FileSecurityRequestKey = "SecurityRequestKey";
            public const string FileSecurityBlankDataLogger = "SecurityBlankDataLogger";
            public const string FileViewReads = "ViewReads";
            /// <summary>
            /// This value contains a space, unlike every other tool key here.
            /// </summary>
            public const string FileAdvancedMaintDb = "Database Maintenance";
            public const string FileAdvancedMaintDbLog = "ViewMaintenanceLog";
            public const string FileAdvanced = "Advanced";
            public const string FixTxIds = "FixTxIds";
            public const string GoScheduler = "GoScheduler";
            public const string GoRolesAndAccess = "GoRolesAndAccess";
            public const string GoProperties = "GoProperties";
            public const string Help = "Help";
            public const string HelpCheckForUpdates = "HelpCheckForUpdates";
            public const string HelpAbout = "About";
            public const string HelpReportABug = "ReportABug";
            /// <summary>
            /// Inside Tools, the bare name Navigation refers to this string field, not the
            /// enclosing Navigation class, because member lookup checks the innermost type first.
            /// </summary>
            public const string Navigation = "Navigation";
            public const string ToolbarClearGridFilters = "ClearGridFilters";
            public const string ToolbarViewPropertyDetail = "GoToPropertyDetail";
            public const string UserSettings = "UserSettings";
        }
    }

    /// <summary>
    /// Key and PageName are separate sets of text; PageName values are camel case with a TabPage
    /// suffix and cover four of the eight keys.
    /// </summary>
    public static class Tab
    {
        public static class Key
        {
            /// <summary>
            /// Spelled Checkin here but checkIn in CheckInMonitorTabPageName, so a case-sensitive
            /// comparison between the two forms will not match.
            /// </summary>
            public const string CheckinMonitor = "CheckinMonitor";
            public const string ComPortSniffer = "ComPortSniffer";
            public const string ExceptionLog = "ExceptionLog";
            public const string InstallationSummary = "InstallationSummary";
            public const string OutFilesOnDemand = "OutFilesOnDemand";
            public const string Reads = "Reads";
            public const string SchedulerGroupGroupView = "GroupView";
            public const string SchedulerGroupPropertyView = "PropertyView";
        }

        public static class PageName
        {
            public const string CheckInMonitorTabPageName = "checkInMonitorTabPage";
            public const string ComPortSnifferTabPageName = "comPortSnifferTabPage";
            public const string ExceptionLogTabPageName = "exceptionLogTabPage";
            public const string ReadsTabPageName = "readsTabPage";
        }
    }

    /// <summary>
    /// Integer values grouped by grid, then by column; a column name shared by grids, such as Name,
    /// is declared once per grid as a separate constant.
    /// </summary>
    public static class ColumnLength
    {
        public static class BuildingGrid
        {
            public const int Comments = 512;
            public const int Name = 25;
        }

        public static class RepeaterGrid
        {
            public const int Name = 25;
            public const int Notes = 512;
        }

        public static class UnitGrid
        {
            public const int BuildingName = 25;
            public const int Comments = 512;
            public const int MeterID = 25;
            /// <summary>
            /// At 8, UnitName is the smallest length declared in ColumnLength; every other entry is
            /// 25 or 512.
            /// </summary>
            public const int UnitName = 8;
        }
    }
}
