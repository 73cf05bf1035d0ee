using Zenvatec.Properties;
namespace Zenvatec
{

    public partial class Main : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("MainMenu");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("File");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Edit");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Go");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Help");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool5 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Context");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Toolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("GoToPropertyDetail");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FileConnectSynchronize");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool2 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FileConnectEnableRF", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Disconnect");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ClearGridFilters");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportCurrentToExcel");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool26 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FileImportFromExcel");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar4 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("MainNavigation");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("GoProperties", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool9 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("GoScheduler", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool10 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("GoRolesAndAccess", "");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool6 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("File");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool7 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("New");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool8 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ConnectTo");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool9 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Import");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool10 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Export");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewReads");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ManageGroups");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RunAppointmentEventNext");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool12 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Security");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool13 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Advanced");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool28 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool15 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Edit");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool29 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool30 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool31 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool32 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DeleteText");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool33 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SelectAll");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool34 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool17 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Help");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool35 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ReportABug");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool36 = new Infragistics.Win.UltraWinToolbars.ButtonTool("HelpCheckForUpdates");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool37 = new Infragistics.Win.UltraWinToolbars.ButtonTool("About");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool18 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("New");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool38 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewItem");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool40 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewScheduleGroup");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool43 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewScheduleEvent");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FileConnectSynchronize");
            Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool22 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Export");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool44 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportCurrentToExcel");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool46 = new Infragistics.Win.UltraWinToolbars.ButtonTool("InstallationSummary");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool48 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportBackupFile");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool51 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportBackupFile");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportCurrentToExcel");
            Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool29x = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.Appearance appearance48 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance49 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool30x = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.Appearance appearance50 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool31x = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.Appearance appearance51 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance52 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool34x = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete");
            Infragistics.Win.Appearance appearance53 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance54 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool33x = new Infragistics.Win.UltraWinToolbars.ButtonTool("SelectAll");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool37x = new Infragistics.Win.UltraWinToolbars.ButtonTool("About");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool35x = new Infragistics.Win.UltraWinToolbars.ButtonTool("ReportABug");
            Infragistics.Win.Appearance appearance56 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool46x = new Infragistics.Win.UltraWinToolbars.ButtonTool("InstallationSummary");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool8x = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ConnectTo");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FileConnectSynchronize");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool56 = new Infragistics.Win.UltraWinToolbars.ButtonTool("CancelSynchronization");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool2x = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FileConnectEnableRF", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18x = new Infragistics.Win.UltraWinToolbars.ButtonTool("Disconnect");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool41 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ConnectToPropertyNotInList");
            Infragistics.Win.Appearance appearance60 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance61 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool9x = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Import");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool41x = new Infragistics.Win.UltraWinToolbars.ButtonTool("ConnectToPropertyNotInList");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool50 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ImportTapWatch2BAKFile");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool52 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ImportBackupFile");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool54 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ImportTemporaryKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ImportBackupFile");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ImportTapWatch2BAKFile");
            Infragistics.Win.Appearance appearance63 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool39 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ImportTemporaryKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool38x = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewItem");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool40x = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewScheduleGroup");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool43x = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewScheduleEvent");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool61 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportScheduleEventList");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool63 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportScheduleGroupList");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewPropertyContext");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool66 = new Infragistics.Win.UltraWinToolbars.ButtonTool("CheckForUpdates");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1x = new Infragistics.Win.UltraWinToolbars.ButtonTool("GoToPropertyDetail");
            Infragistics.Win.Appearance appearance94 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21x = new Infragistics.Win.UltraWinToolbars.ButtonTool("ClearGridFilters");
            Infragistics.Win.Appearance appearance95 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19x = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewReads");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool21 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Context");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool14 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("New");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14x = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportCurrentToExcel");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23x = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportBackupFile");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool34y = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24x = new Infragistics.Win.UltraWinToolbars.ButtonTool("ManageGroups");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27x = new Infragistics.Win.UltraWinToolbars.ButtonTool("RunAppointmentEventNext");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool2xx = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FileConnectEnableRF", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FixTxIds");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool33y = new Infragistics.Win.UltraWinToolbars.ButtonTool("DeleteText");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24y = new Infragistics.Win.UltraWinToolbars.ButtonTool("ManageGroups");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool56x = new Infragistics.Win.UltraWinToolbars.ButtonTool("CancelSynchronization");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18xx = new Infragistics.Win.UltraWinToolbars.ButtonTool("Disconnect");
            Infragistics.Win.Appearance appearance115 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool12x = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Security");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool57 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityRequestKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool43xx = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityImportKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool58 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool59 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateTakeoverKey");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool19 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("SecurityCreateZenvatecKeys");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool43xxx = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityImportKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool58x = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool57x = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityRequestKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27xx = new Infragistics.Win.UltraWinToolbars.ButtonTool("RunAppointmentEventNext");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool69 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ChangeRoleNetworkAdministrator");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool71 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ChangeRoleEvvimexAdministrator");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool72 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ChangeRoleGlobalAdministrator");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool73 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ChangeRoleViewOnly");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool75 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateGlobalAdminKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool76 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateEvvimexAdminKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool77 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityApproveGlobalAdminKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool78 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityTakeOverDataLogger");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool79 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateNetworkAdminKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool60 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateTakeoverKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool81 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateHostileTakeoverKey");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool20 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("SecurityCreateZenvatecKeys");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool82 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateNetworkAdminKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool83 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateEvvimexAdminKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool84 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityCreateGlobalAdminKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool85 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityImportNetworkKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool86 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityBlankDataLogger");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool23 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Go");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool11 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("GoProperties", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool9x = new Infragistics.Win.UltraWinToolbars.StateButtonTool("GoScheduler", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool10x = new Infragistics.Win.UltraWinToolbars.StateButtonTool("GoRolesAndAccess", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool3 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Test 1", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool4 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("StateButtonTool1", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool7 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("GoProperties", "");
            Infragistics.Win.Appearance appearance162 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance163 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool10xx = new Infragistics.Win.UltraWinToolbars.StateButtonTool("GoRolesAndAccess", "");
            Infragistics.Win.Appearance appearance164 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance165 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool9xx = new Infragistics.Win.UltraWinToolbars.StateButtonTool("GoScheduler", "");
            Infragistics.Win.Appearance appearance166 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance167 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool2xxx = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FileConnectEnableRF", "");
            Infragistics.Win.Appearance appearance168 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance169 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool85x = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityImportNetworkKey");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool36x = new Infragistics.Win.UltraWinToolbars.ButtonTool("HelpCheckForUpdates");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool86x = new Infragistics.Win.UltraWinToolbars.ButtonTool("SecurityBlankDataLogger");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool87 = new Infragistics.Win.UltraWinToolbars.ButtonTool("UserSettings");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6x = new Infragistics.Win.UltraWinToolbars.ButtonTool("FixTxIds");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool26x = new Infragistics.Win.UltraWinToolbars.ButtonTool("FileImportFromExcel");
            Infragistics.Win.Appearance appearance186 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool11 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Advanced");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool68 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Database Maintenance");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool70 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewMaintenanceLog");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool68x = new Infragistics.Win.UltraWinToolbars.ButtonTool("Database Maintenance");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool70x = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewMaintenanceLog");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.mdiManager = new Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager(this.components);
            this.dockManager = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._MainUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this._Main_Toolbars_Dock_Area_Left = new Zenvatec.TapWatchToolbarsDockArea();
            this.ToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._Main_Toolbars_Dock_Area_Right = new Zenvatec.TapWatchToolbarsDockArea();
            this._Main_Toolbars_Dock_Area_Top = new Zenvatec.TapWatchToolbarsDockArea();
            this._Main_Toolbars_Dock_Area_Bottom = new Zenvatec.TapWatchToolbarsDockArea();
            this.synchronizationWorker = new System.ComponentModel.BackgroundWorker();
            this.schedulerTimer = new System.Windows.Forms.Timer(this.components);
            this.schedulerWorker = new System.ComponentModel.BackgroundWorker();
            this.statusBar = new Zenvatec.TapWatchStatusBar();
            this.RfNetworkPingTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mdiManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolbarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // mdiManager
            // 
            this.mdiManager.AllowHorizontalTabGroups = false;
            this.mdiManager.AllowNestedTabGroups = Infragistics.Win.DefaultableBoolean.False;
            this.mdiManager.AllowVerticalTabGroups = false;
            appearance1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(221)))), ((int)(((byte)(235)))));
            appearance1.BackColor2 = System.Drawing.SystemColors.GradientInactiveCaption;
            appearance1.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.mdiManager.Appearance = appearance1;
            this.mdiManager.MdiParent = this;
            this.mdiManager.SettingsKey = "Main.mdiManager";
            this.mdiManager.TabGroupSettings.CloseButtonLocation = Infragistics.Win.UltraWinTabs.TabCloseButtonLocation.HeaderArea;
            appearance2.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.mdiManager.TabSettings.ActiveTabAppearance = appearance2;
            this.mdiManager.TabSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            this.mdiManager.TabSettings.CloseButtonVisibility = Infragistics.Win.UltraWinTabs.TabCloseButtonVisibility.WhenSelectedOrHotTracked;
            this.mdiManager.TabSettings.DisplayFormIcon = Infragistics.Win.DefaultableBoolean.False;
            appearance4.FontData.BoldAsString = "True";
            this.mdiManager.TabSettings.SelectedTabAppearance = appearance4;
            appearance5.FontData.SizeInPoints = 9F;
            this.mdiManager.TabSettings.TabAppearance = appearance5;
            this.mdiManager.TabSettings.TabCloseAction = Infragistics.Win.UltraWinTabbedMdi.MdiTabCloseAction.Close;
            this.mdiManager.UseAppStyling = false;
            this.mdiManager.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.Office2003;
            this.mdiManager.TabSelecting += new Infragistics.Win.UltraWinTabbedMdi.CancelableMdiTabEventHandler(this.mdiManager_TabSelecting);
            // 
            // dockManager
            // 
            this.dockManager.HostControl = this;
            this.dockManager.SaveSettings = true;
            this.dockManager.SettingsKey = "Main.dockManager";
            // 
            // _MainUnpinnedTabAreaLeft
            // 
            this._MainUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._MainUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._MainUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 48);
            this._MainUnpinnedTabAreaLeft.Name = "_MainUnpinnedTabAreaLeft";
            this._MainUnpinnedTabAreaLeft.Owner = this.dockManager;
            this._MainUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 380);
            this._MainUnpinnedTabAreaLeft.TabIndex = 1;
            // 
            // _MainUnpinnedTabAreaRight
            // 
            this._MainUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._MainUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._MainUnpinnedTabAreaRight.Location = new System.Drawing.Point(736, 48);
            this._MainUnpinnedTabAreaRight.Name = "_MainUnpinnedTabAreaRight";
            this._MainUnpinnedTabAreaRight.Owner = this.dockManager;
            this._MainUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 380);
            this._MainUnpinnedTabAreaRight.TabIndex = 2;
            // 
            // _MainUnpinnedTabAreaTop
            // 
            this._MainUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._MainUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._MainUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 48);
            this._MainUnpinnedTabAreaTop.Name = "_MainUnpinnedTabAreaTop";
            this._MainUnpinnedTabAreaTop.Owner = this.dockManager;
            this._MainUnpinnedTabAreaTop.Size = new System.Drawing.Size(736, 0);
            this._MainUnpinnedTabAreaTop.TabIndex = 3;
            // 
            // _MainUnpinnedTabAreaBottom
            // 
            this._MainUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._MainUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._MainUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 428);
            this._MainUnpinnedTabAreaBottom.Name = "_MainUnpinnedTabAreaBottom";
            this._MainUnpinnedTabAreaBottom.Owner = this.dockManager;
            this._MainUnpinnedTabAreaBottom.Size = new System.Drawing.Size(736, 0);
            this._MainUnpinnedTabAreaBottom.TabIndex = 4;
            // 
            // _MainAutoHideControl
            // 
            this._MainAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._MainAutoHideControl.Location = new System.Drawing.Point(0, 46);
            this._MainAutoHideControl.Name = "_MainAutoHideControl";
            this._MainAutoHideControl.Owner = this.dockManager;
            this._MainAutoHideControl.Size = new System.Drawing.Size(0, 451);
            this._MainAutoHideControl.TabIndex = 5;
            // 
            // _Main_Toolbars_Dock_Area_Left
            // 
            this._Main_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._Main_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(221)))), ((int)(((byte)(235)))));
            this._Main_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._Main_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Main_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 48);
            this._Main_Toolbars_Dock_Area_Left.Name = "_Main_Toolbars_Dock_Area_Left";
            this._Main_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 380);
            this._Main_Toolbars_Dock_Area_Left.ToolbarsManager = this.ToolbarsManager;
            this._Main_Toolbars_Dock_Area_Left.UseAppStyling = false;
            // 
            // ToolbarsManager
            // 
            appearance9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(221)))), ((int)(((byte)(235)))));
            appearance9.BackColor2 = System.Drawing.SystemColors.GradientInactiveCaption;
            appearance9.BackColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(221)))), ((int)(((byte)(235)))));
            appearance9.BackColorDisabled2 = System.Drawing.SystemColors.GradientInactiveCaption;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance9.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
            this.ToolbarsManager.Appearance = appearance9;
            this.ToolbarsManager.DesignerFlags = 1;
            this.ToolbarsManager.DockWithinContainer = this;
            this.ToolbarsManager.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.ToolbarsManager.LockToolbars = true;
            appearance11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(221)))), ((int)(((byte)(235)))));
            this.ToolbarsManager.MenuSettings.IconAreaAppearance = appearance11;
            this.ToolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.ToolbarsManager.ShowFullMenusDelay = 500;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.FloatingLocation = new System.Drawing.Point(71, 198);
            ultraToolbar1.FloatingSize = new System.Drawing.Size(224, 44);
            ultraToolbar1.IsMainMenuBar = true;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool1,
            popupMenuTool2,
            popupMenuTool3,
            popupMenuTool4,
            popupMenuTool5});
            ultraToolbar1.ShowInToolbarList = false;
            ultraToolbar1.Text = "Main Menu";
            ultraToolbar2.DockedColumn = 0;
            ultraToolbar2.DockedRow = 1;
            ultraToolbar2.FloatingLocation = new System.Drawing.Point(255, 417);
            ultraToolbar2.FloatingSize = new System.Drawing.Size(648, 70);
            ultraToolbar2.IsStockToolbar = false;
            ultraToolbar2.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool16,
            stateButtonTool2,
            buttonTool18,
            buttonTool21,
            buttonTool25,
            buttonTool26});
            ultraToolbar2.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar2.ShowInToolbarList = false;
            ultraToolbar2.Text = "Toolbar";
            ultraToolbar4.DockedColumn = 0;
            ultraToolbar4.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            ultraToolbar4.DockedRow = 0;
            ultraToolbar4.FloatingLocation = new System.Drawing.Point(612, 508);
            ultraToolbar4.FloatingSize = new System.Drawing.Size(125, 148);
            ultraToolbar4.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            stateButtonTool1,
            stateButtonTool9,
            stateButtonTool10});
            ultraToolbar4.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar4.Settings.ToolSpacing = 10;
            ultraToolbar4.Settings.UseLargeImages = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar4.ShowInToolbarList = false;
            ultraToolbar4.Text = "Main Navigation";
            this.ToolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1,
            ultraToolbar2,
            ultraToolbar4});
            this.ToolbarsManager.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            this.ToolbarsManager.ToolbarSettings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool6.SharedPropsInternal)).Caption = "&File";
            popupMenuTool6.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool7,
            popupMenuTool8,
            popupMenuTool9,
            popupMenuTool10,
            buttonTool19,
            buttonTool24,
            buttonTool27,
            popupMenuTool12,
            popupMenuTool13,
            buttonTool28});
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool15.SharedPropsInternal)).Caption = "&Edit";
            buttonTool34.InstanceProps.IsFirstInGroup = true;
            popupMenuTool15.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool29,
            buttonTool30,
            buttonTool31,
            buttonTool32,
            buttonTool33,
            buttonTool34});
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool17.SharedPropsInternal)).Caption = "&Help";
            popupMenuTool17.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool35,
            buttonTool36,
            buttonTool37});
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool18.SharedPropsInternal)).Caption = "&New";
            popupMenuTool18.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool38,
            buttonTool40,
            buttonTool43});
            appearance44.Image = global::Zenvatec.Properties.Resources.DialHS;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool20.SharedPropsInternal)).AppearancesLarge.Appearance = appearance44;
            appearance45.Image = global::Zenvatec.Properties.Resources.syncP;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool20.SharedPropsInternal)).AppearancesSmall.Appearance = appearance45;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool20.SharedPropsInternal)).Caption = "Connect/Sync";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool20.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool20.SharedPropsInternal.ToolTipText = "Connect and Sync with Remote DataLogger.";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool22.SharedPropsInternal)).Caption = "&Export";
            popupMenuTool22.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool44,
            buttonTool46,
            buttonTool48});
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool51.SharedPropsInternal)).Caption = "E&xit Program";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool23.SharedPropsInternal)).Caption = "&Backup Selected Property";
            appearance46.Image = global::Zenvatec.Properties.Resources.EXCEL_257;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool14.SharedPropsInternal)).AppearancesLarge.Appearance = appearance46;
            appearance47.Image = global::Zenvatec.Properties.Resources.EXCEL_257;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool14.SharedPropsInternal)).AppearancesSmall.Appearance = appearance47;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool14.SharedPropsInternal)).Caption = "&Export to Excel...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool14.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance48.Image = global::Zenvatec.Properties.Resources.CutHS1;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool29x.SharedPropsInternal)).AppearancesLarge.Appearance = appearance48;
            appearance49.Image = global::Zenvatec.Properties.Resources.CutHS1;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool29x.SharedPropsInternal)).AppearancesSmall.Appearance = appearance49;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool29x.SharedPropsInternal)).Caption = "Cu&t";
            buttonTool29x.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            appearance50.Image = global::Zenvatec.Properties.Resources.CopyHS;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool30x.SharedPropsInternal)).AppearancesSmall.Appearance = appearance50;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool30x.SharedPropsInternal)).Caption = "&Copy";
            buttonTool30x.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            appearance51.Image = global::Zenvatec.Properties.Resources.PasteHS;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool31x.SharedPropsInternal)).AppearancesLarge.Appearance = appearance51;
            appearance52.Image = global::Zenvatec.Properties.Resources.PasteHS;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool31x.SharedPropsInternal)).AppearancesSmall.Appearance = appearance52;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool31x.SharedPropsInternal)).Caption = "&Paste";
            buttonTool31x.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            appearance53.Image = global::Zenvatec.Properties.Resources.DeleteHS;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool34x.SharedPropsInternal)).AppearancesLarge.Appearance = appearance53;
            appearance54.Image = global::Zenvatec.Properties.Resources.DeleteHS;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool34x.SharedPropsInternal)).AppearancesSmall.Appearance = appearance54;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool34x.SharedPropsInternal)).Caption = "De&lete";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool34x.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool33x.SharedPropsInternal)).Caption = "&Select All";
            buttonTool33x.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool37x.SharedPropsInternal)).Caption = "&About";
            appearance56.Image = global::Zenvatec.Properties.Resources.envelope;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool35x.SharedPropsInternal)).AppearancesSmall.Appearance = appearance56;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool35x.SharedPropsInternal)).Caption = "&Send Feedback to Zenvatec";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool46x.SharedPropsInternal)).Caption = "&Installation Summary Report";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool8x.SharedPropsInternal)).Caption = "&Connect";
            popupMenuTool8x.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool17,
            buttonTool56,
            stateButtonTool2x,
            buttonTool18x});
            appearance60.Image = global::Zenvatec.Properties.Resources.TW2;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool41.SharedPropsInternal)).AppearancesLarge.Appearance = appearance60;
            appearance61.Image = global::Zenvatec.Properties.Resources.TW3;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool41.SharedPropsInternal)).AppearancesSmall.Appearance = appearance61;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool41.SharedPropsInternal)).Caption = "TapWatch&3 Property";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool41.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool9x.SharedPropsInternal)).Caption = "&Import";
            popupMenuTool9x.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool41x,
            buttonTool50,
            buttonTool52,
            buttonTool54});
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool22.SharedPropsInternal)).Caption = "&Restore from Backup";
            appearance63.Image = global::Zenvatec.Properties.Resources.TW2;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool15.SharedPropsInternal)).AppearancesSmall.Appearance = appearance63;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool15.SharedPropsInternal)).Caption = "From TapWatch&2 Database";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool39.SharedPropsInternal)).Caption = "Temporary &Key";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool38x.SharedPropsInternal)).Caption = "&New";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool40x.SharedPropsInternal)).Caption = "&Group";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool43x.SharedPropsInternal)).Caption = "&Event";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool61.SharedPropsInternal)).Caption = "E&vent List";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool63.SharedPropsInternal)).Caption = "&Group List";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool8.SharedPropsInternal)).Caption = "New Property";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool8.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyInMenus;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool66.SharedPropsInternal)).Caption = "Check for Updates";
            appearance94.Image = global::Zenvatec.Properties.Resources.LegendHS;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool1x.SharedPropsInternal)).AppearancesSmall.Appearance = appearance94;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool1x.SharedPropsInternal)).Caption = "&View Property Detail";
            appearance95.Image = global::Zenvatec.Properties.Resources.Filter2HS;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool21x.SharedPropsInternal)).AppearancesSmall.Appearance = appearance95;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool21x.SharedPropsInternal)).Caption = "Clear Filters";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool21x.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool19x.SharedPropsInternal)).Caption = "&View Reads";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool21.SharedPropsInternal)).Caption = "RightClickContext";
            buttonTool6.InstanceProps.RecentlyUsed = false;
            popupMenuTool21.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool14,
            buttonTool14x,
            buttonTool23x,
            buttonTool34y,
            buttonTool24x,
            buttonTool27x,
            stateButtonTool2xx,
            buttonTool6});
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool33y.SharedPropsInternal)).Caption = "&Delete";
            buttonTool33y.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.Del;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool24y.SharedPropsInternal)).Caption = "Manage Groups";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool56x.SharedPropsInternal)).Caption = "Cancel Synchronization";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool56x.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            appearance115.Image = global::Zenvatec.Properties.Resources.snap;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool18xx.SharedPropsInternal)).AppearancesSmall.Appearance = appearance115;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool18xx.SharedPropsInternal)).Caption = "Disconnect";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool18xx.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool18xx.SharedPropsInternal.ToolTipText = "Terminate all active connections";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool12x.SharedPropsInternal)).Caption = "Key Management and Tools";
            buttonTool59.InstanceProps.IsFirstInGroup = true;
            popupMenuTool12x.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool57,
            buttonTool43xx,
            buttonTool58,
            buttonTool59,
            popupMenuTool19});
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool43xxx.SharedPropsInternal)).Caption = "Import a Key...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool58x.SharedPropsInternal)).Caption = "Create a Key...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool57x.SharedPropsInternal)).Caption = "Request a Key...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool27xx.SharedPropsInternal)).Caption = "Run Event(s) Next";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool69.SharedPropsInternal)).Caption = "Change Role RBC Admin";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool71.SharedPropsInternal)).Caption = "Change Role EVVIMEX Tech Svc";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool72.SharedPropsInternal)).Caption = "Change Role Global Admin";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool73.SharedPropsInternal)).Caption = "Change Role View Only";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool75.SharedPropsInternal)).Caption = "Create a Global Admin Key...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool76.SharedPropsInternal)).Caption = "Create an EVVIMEX Tech Services Key...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool77.SharedPropsInternal)).Caption = "Approve a Global Admin Key...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool78.SharedPropsInternal)).Caption = "Take Over DataLogger...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool79.SharedPropsInternal)).Caption = "Create a New Network...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool60.SharedPropsInternal)).Caption = "Create a Takeover Key...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool81.SharedPropsInternal)).Caption = "Create a Hostile Takeover Key...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool20.SharedPropsInternal)).Caption = "Zenvatec Tools";
            popupMenuTool20.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool82,
            buttonTool83,
            buttonTool84,
            buttonTool85,
            buttonTool86});
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool23.SharedPropsInternal)).Caption = "Go";
            popupMenuTool23.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            stateButtonTool11,
            stateButtonTool9x,
            stateButtonTool10x});
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool3.SharedPropsInternal)).Caption = "Test 1";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool4.SharedPropsInternal)).Caption = "StateButtonTool1";
            appearance162.Image = global::Zenvatec.Properties.Resources.properties;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool7.SharedPropsInternal)).AppearancesLarge.Appearance = appearance162;
            appearance163.Image = global::Zenvatec.Properties.Resources.properties;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool7.SharedPropsInternal)).AppearancesSmall.Appearance = appearance163;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool7.SharedPropsInternal)).Caption = "Property List/Details";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool7.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance164.Image = global::Zenvatec.Properties.Resources.rolesandaccess;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool10xx.SharedPropsInternal)).AppearancesLarge.Appearance = appearance164;
            appearance165.Image = global::Zenvatec.Properties.Resources.rolesandaccess;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool10xx.SharedPropsInternal)).AppearancesSmall.Appearance = appearance165;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool10xx.SharedPropsInternal)).Caption = "Roles && Access";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool10xx.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance166.Image = global::Zenvatec.Properties.Resources.scheduler;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool9xx.SharedPropsInternal)).AppearancesLarge.Appearance = appearance166;
            appearance167.Image = global::Zenvatec.Properties.Resources.scheduler;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool9xx.SharedPropsInternal)).AppearancesSmall.Appearance = appearance167;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool9xx.SharedPropsInternal)).Caption = "Scheduler";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool9xx.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance168.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance168.BorderColor = System.Drawing.SystemColors.ControlDarkDark;
            appearance168.Image = global::Zenvatec.Properties.Resources.RFconnect1;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool2xxx.SharedPropsInternal)).AppearancesSmall.Appearance = appearance168;
            appearance169.BackColor = System.Drawing.Color.SeaShell;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool2xxx.SharedPropsInternal)).AppearancesSmall.PressedAppearanceOnToolbar = appearance169;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool2xxx.SharedPropsInternal)).Caption = "Enable RF";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(stateButtonTool2xxx.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            stateButtonTool2xxx.SharedPropsInternal.ToolTipText = "Enables/Disables RF receiver for device registration and Com Port Sniffer";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool85x.SharedPropsInternal)).Caption = "Import a Network Key...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool36x.SharedPropsInternal)).Caption = "&Check for Updates";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool86x.SharedPropsInternal)).Caption = "&Blank a DataLogger...";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool87.SharedPropsInternal)).Caption = "&User Settings";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool6x.SharedPropsInternal)).Caption = "&Fix Tx IDs";
            appearance186.Image = global::Zenvatec.Properties.Resources.EXCEL_257;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool26x.SharedPropsInternal)).AppearancesSmall.Appearance = appearance186;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool26x.SharedPropsInternal)).Caption = "&Import from Excel";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool26x.SharedPropsInternal)).DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(popupMenuTool11.SharedPropsInternal)).Caption = "Advanced";
            popupMenuTool11.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool68,
            buttonTool70});
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool68x.SharedPropsInternal)).Caption = "Database Maintenance";
            ((Infragistics.Win.UltraWinToolbars.ToolPropsBase)(buttonTool70x.SharedPropsInternal)).Caption = "View Maintenance Log";
            this.ToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool6,
            popupMenuTool15,
            popupMenuTool17,
            popupMenuTool18,
            buttonTool20,
            popupMenuTool22,
            buttonTool51,
            buttonTool23,
            buttonTool14,
            buttonTool29x,
            buttonTool30x,
            buttonTool31x,
            buttonTool34x,
            buttonTool33x,
            buttonTool37x,
            buttonTool35x,
            buttonTool46x,
            popupMenuTool8x,
            buttonTool41,
            popupMenuTool9x,
            buttonTool22,
            buttonTool15,
            buttonTool39,
            buttonTool38x,
            buttonTool40x,
            buttonTool43x,
            buttonTool61,
            buttonTool63,
            buttonTool8,
            buttonTool66,
            buttonTool1x,
            buttonTool21x,
            buttonTool19x,
            popupMenuTool21,
            buttonTool33y,
            buttonTool24y,
            buttonTool56x,
            buttonTool18xx,
            popupMenuTool12x,
            buttonTool43xxx,
            buttonTool58x,
            buttonTool57x,
            buttonTool27xx,
            buttonTool69,
            buttonTool71,
            buttonTool72,
            buttonTool73,
            buttonTool75,
            buttonTool76,
            buttonTool77,
            buttonTool78,
            buttonTool79,
            buttonTool60,
            buttonTool81,
            popupMenuTool20,
            popupMenuTool23,
            stateButtonTool3,
            stateButtonTool4,
            stateButtonTool7,
            stateButtonTool10xx,
            stateButtonTool9xx,
            stateButtonTool2xxx,
            buttonTool85x,
            buttonTool36x,
            buttonTool86x,
            buttonTool87,
            buttonTool6x,
            buttonTool26x,
            popupMenuTool11,
            buttonTool68x,
            buttonTool70x});
            this.ToolbarsManager.UseAppStyling = false;
            this.ToolbarsManager.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.ToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.toolbarsManager_ToolClick);
            // 
            // _Main_Toolbars_Dock_Area_Right
            // 
            this._Main_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._Main_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(221)))), ((int)(((byte)(235)))));
            this._Main_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._Main_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Main_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(736, 48);
            this._Main_Toolbars_Dock_Area_Right.Name = "_Main_Toolbars_Dock_Area_Right";
            this._Main_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 380);
            this._Main_Toolbars_Dock_Area_Right.ToolbarsManager = this.ToolbarsManager;
            this._Main_Toolbars_Dock_Area_Right.UseAppStyling = false;
            // 
            // _Main_Toolbars_Dock_Area_Top
            // 
            this._Main_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._Main_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(221)))), ((int)(((byte)(235)))));
            this._Main_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._Main_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Main_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._Main_Toolbars_Dock_Area_Top.Name = "_Main_Toolbars_Dock_Area_Top";
            this._Main_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(736, 48);
            this._Main_Toolbars_Dock_Area_Top.ToolbarsManager = this.ToolbarsManager;
            this._Main_Toolbars_Dock_Area_Top.UseAppStyling = false;
            // 
            // _Main_Toolbars_Dock_Area_Bottom
            // 
            this._Main_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._Main_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(221)))), ((int)(((byte)(235)))));
            this._Main_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._Main_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Main_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 428);
            this._Main_Toolbars_Dock_Area_Bottom.Name = "_Main_Toolbars_Dock_Area_Bottom";
            this._Main_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(736, 43);
            this._Main_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ToolbarsManager;
            this._Main_Toolbars_Dock_Area_Bottom.UseAppStyling = false;
            // 
            // synchronizationWorker
            // 
            this.synchronizationWorker.WorkerReportsProgress = true;
            this.synchronizationWorker.WorkerSupportsCancellation = true;
            this.synchronizationWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.synchronizationWorker_DoWork);
            this.synchronizationWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.synchronizationWorker_RunWorkerCompleted);
            // 
            // schedulerTimer
            // 
            this.schedulerTimer.Interval = 37000;
            this.schedulerTimer.Tick += new System.EventHandler(this.schedulerTimer_Tick);
            // 
            // statusBar
            // 
            this.statusBar.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.statusBar.BorderStylePanel = Infragistics.Win.UIElementBorderStyle.Rounded1;
            this.statusBar.Location = new System.Drawing.Point(0, 471);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(736, 22);
            this.statusBar.TabIndex = 11;
            // 
            // RfNetworkPingTimer
            // 
            this.RfNetworkPingTimer.Interval = 300000;
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(736, 493);
            this.Controls.Add(this._MainAutoHideControl);
            this.Controls.Add(this._MainUnpinnedTabAreaTop);
            this.Controls.Add(this._MainUnpinnedTabAreaBottom);
            this.Controls.Add(this._MainUnpinnedTabAreaLeft);
            this.Controls.Add(this._MainUnpinnedTabAreaRight);
            this.Controls.Add(this._Main_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._Main_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._Main_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._Main_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this.statusBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TapWatch 3";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Main_KeyDown);
            this.Leave += new System.EventHandler(this.Main_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.mdiManager)).EndInit();
            ((System.Configuration.IPersistComponentSettings)(this.dockManager)).LoadComponentSettings();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolbarsManager)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
