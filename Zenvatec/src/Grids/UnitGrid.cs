/*
 * Edits the active property's units and registers transmitter TxIDs to them. After binding,
 * SetDataSource gives the utility type, meter model and transmitter model columns drop-down
 * editors, and the layout allows adding, deleting and editing only for roles above view-only.
 * Every TxID edit, whether typed or made from a reset message, passes BeforeCellUpdate (role,
 * number and duplicate checks), then AfterCellUpdate, which applies a staged transmitter model and
 * raises TransmitterRegistered. While the TxID cell is active on an RF network the grid subscribes
 * to network messages; each transmitter reset is turned into a TxID, screened against repeats and
 * set on the active row from the UI thread. Context.RFMessageHandlerIsActive records whether the
 * subscription is held and gates every message.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Zenvatec.Combos;
using Zenvatec.DataSources;
using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.Properties;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Shared.Security;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace Zenvatec.Grids
{
    /// <summary>
    /// Grid of the active property's units with their meters and transmitters. While the RF
    /// network runs and the transmitter's TxID cell is active, a transmitter that is reset
    /// registers its TxID to the unit of that row.
    /// </summary>
    class UnitGrid : TapWatchGridBase
    {
        /// <summary>
        /// Static, so it is one flag for every UnitGrid; it stops a second reset from writing a row
        /// while SetValue is still running the update events of the first.
        /// </summary>
        private static bool IsProcessingMessage = false;
        private EventHandler<TransmitterRegisteredEventArgs> _transmitterRegistered;
        /// <summary>
        /// Key of the column that focus last left; empty until the first cell deactivates.
        /// </summary>
        private string lastCellActivated = string.Empty;

        /// <summary>
        /// One physical reset sends several reset messages: a reset of the same TxID within this
        /// window after the last one is not registered again.
        /// </summary>
        private readonly TimeSpan RegistrationWindow = new TimeSpan(0, 0, 0, 0, Settings.Default.RedundantMessageScreeningWindowDefault);
        /// <summary>
        /// Last TxID registered from a reset, and its UTC time; the time starts at
        /// DateTime.MinValue, so the first reset always passes the screen.
        /// </summary>
        private string lastUsedSerialNumber = string.Empty;
        private DateTime lastUsedSerialNumberTime;

        public UnitGrid()
        {
            InitializeRow += UnitGrid_InitializeRow;
            BeforeRowUpdate += UnitGrid_BeforeRowUpdate;
            BeforeCellDeactivate += UnitGrid_BeforeCellDeactivate;
            AfterCellActivate += UnitGrid_AfterCellActivate;
            BeforeCellUpdate += UnitGrid_BeforeCellUpdate;
            AfterCellUpdate += UnitGrid_AfterCellUpdate;
            Leave += UnitGrid_Leave;
        }

        /// <summary>
        /// Raised from AfterCellUpdate with the row's building and unit names.
        /// </summary>
        public event EventHandler<TransmitterRegisteredEventArgs> TransmitterRegistered
        {
            add { _transmitterRegistered += value; }
            remove { _transmitterRegistered -= value; }
        }

        /// <summary>
        /// The Main window's Enable RF tool: once the RF network runs, listening starts if the TxID
        /// cell is active.
        /// </summary>
        public void UnitGrid_ToolClick(object sender, ToolClickEventArgs e)
        {
            // Clearing the flag makes Network_MessageReceived ignore any message that still
            // arrives.
            if (!ManualConnectivityManager.IsRFNetwork)
            {
                Context.RFMessageHandlerIsActive = false;
                return;
            }

            // The Enable RF tool is a state button, so Checked tells whether RF was just turned
            // on; turning it off does nothing here.
            StateButtonTool tool = (StateButtonTool)e.Tool;

            if (tool.Checked)
                HandleActivatedCell();
        }

        public override void SetDataSource()
        {
            // Base setup first, then binding, then PostSetDataSource; the columns looked up below
            // exist only once the source is bound.
            base.SetDataSource();

            DataSource = new UnitsDataSource();

            PostSetDataSource();

            UltraGridColumn utilityType = DisplayLayout.Bands[0].Columns[Columns.UnitsMeterUtilityType];
            utilityType.EditorComponent = new UtilityTypeCombo();
            utilityType.Style = ColumnStyle.DropDownList;

            UltraGridColumn meterModel = DisplayLayout.Bands[0].Columns[Columns.UnitsMeterModel];
            meterModel.EditorComponent = new MeterModelCombo();
            meterModel.Style = ColumnStyle.DropDownList;

            UltraGridColumn transmitterModel = DisplayLayout.Bands[0].Columns[Columns.UnitsTransmitterModel];
            UltraComboEditor transmitterModels = new UltraComboEditor();
            // A blank item with a null value lets the user clear the model.
            transmitterModels.Items.Add(null, string.Empty);
            foreach (TransmitterModel model in TransmitterModel.ListById.Values.OrderBy(m => m.Name))
                transmitterModels.Items.Add(model.ID, model.Name);
            transmitterModel.EditorComponent = transmitterModels;
            transmitterModel.Style = ColumnStyle.DropDownList;
        }

        public override void SetInitialSettings()
        {
            DisplayLayout.Bands[0].Columns[Columns.UnitsBuildingName].Width = Settings.Default.ColumnWidthMedium;
            DisplayLayout.Bands[0].Columns[Columns.UnitsUnitName].Width = Settings.Default.ColumnWidthMedium;
            DisplayLayout.Bands[0].Columns[Columns.UnitsMeterModel].Width = Settings.Default.ColumnWidthLarge;
            DisplayLayout.Bands[0].Columns[Columns.UnitsTransmitterSerialNumber].Width = Settings.Default.ColumnWidthMedium;
        }

        protected override void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
        {
            // The grid's own prompt is replaced by the message box below.
            e.DisplayPromptMsg = false;

            // No is the default button, so Enter deletes nothing.
            if (TopMostMessageBox.Show(Resources.ConfirmUnitDeleteText, "Confirm Action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                base.OnBeforeRowsDeleted(e);
            else
                e.Cancel = true;
        }

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout(e);

            DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
            DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.True;
            DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;
            DisplayLayout.Override.RowSizing = RowSizing.AutoFree;
            DisplayLayout.TabNavigation = TabNavigation.NextCell;
            // A building name is as long as the buildings grid lets it be.
            DisplayLayout.Bands[0].Columns[Columns.UnitsBuildingName].MaxLength = ColumnLength.UnitGrid.BuildingName;
            DisplayLayout.Bands[0].Columns[Columns.UnitsNotes].CellMultiLine = DefaultableBoolean.True;

            // Roles above view-only add, delete and edit units; view-only gets a read-only grid.
            if (SecurityClient.IsGreaterThan(Role.ViewOnly, Context.ActiveProperty))
            {
                DisplayLayout.Override.AllowAddNew = AllowAddNew.FixedAddRowOnTop;
                DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;
                DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
            }
            else
            {
                DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
                DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
                DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            }
        }

        /// <summary>
        /// Row heights follow the content, such as multi-line notes.
        /// </summary>
        private static void UnitGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            e.Row.PerformAutoSize();
        }

        private static void UnitGrid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
        {
            // A row needs a building or a unit name; with both empty the commit is cancelled and
            // the row stays in edit.
            if (string.IsNullOrEmpty(e.Row.Cells[Columns.UnitsBuildingName].Text) && string.IsNullOrEmpty(e.Row.Cells[Columns.UnitsUnitName].Text))
            {
                TopMostMessageBox.Show(Resources.BuildingUnitCannotBothBeEmptyText);
                e.Cancel = true;
            }
        }

        private void UnitGrid_BeforeCellDeactivate(object sender, CancelEventArgs e)
        {
            // Which cell focus leaves, so that HandleActivatedCell knows when it leaves the TxID.
            lastCellActivated = ActiveCell.Column.Key;
        }

        private void UnitGrid_AfterCellActivate(object sender, EventArgs e)
        {
            HandleActivatedCell();
        }

        /// <summary>
        /// A TxID is entered by field technicians or higher, and only once in the property: a TxID
        /// that another unit has is refused.
        /// </summary>
        private void UnitGrid_BeforeCellUpdate(object sender, BeforeCellUpdateEventArgs e)
        {
            if (!e.Cell.Column.Key.Equals(Columns.UnitsTransmitterSerialNumber)) return;

            if (!SecurityClient.IsGreaterThanOrEquals(Role.FieldTechnician))
            {
                e.Cancel = true;
                return;
            }

            // Empty, DBNull and "0" all clear the TxID and skip the number and duplicate checks.
            string txid = Utility.IsNullOrDBNullOrEmpty(e.NewValue) ? string.Empty : Convert.ToString(e.NewValue);
            if (txid.Length == 0 || txid == "0") return;

            uint value;
            // The TxID must fit an unsigned 32-bit number; "12AB" or "-5" is refused.
            if (!uint.TryParse(txid, out value))
            {
                TopMostMessageBox.Show(Resources.UnitRegisteredSerialNumberIsInvalid, Resources.UnitRegisteredSerialNumberIsInvalidCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                e.Cancel = true;
                return;
            }

            // The property's serial number type turns each stored serial number into a TxID for
            // its model, so the entered number is compared TxID to TxID.
            SerialNumberType serialNumbers = SerialNumberType.GetSerialNumberType(Context.ActiveProperty.SerialNumberType);
            Guid? propertyID = Context.ActivePropertyID;
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                // The property's transmitters are read into memory, so the conversion below runs
                // on each of them there.
                var transmitters = context.Transmitters.Where(t => t.PropertyID == propertyID).ToList();
                // Stored transmitters hold serial numbers: each is compared as the TxID of its model.
                if (transmitters.Any(t => !string.IsNullOrEmpty(t.SerialNumber) && serialNumbers.SerialNumberToTxId(t.SerialNumber, TransmitterModel.GetNameById(t.TransmitterModelID)) == value))
                {
                    TopMostMessageBox.Show(Resources.UnitRegisteredDuplicateSerialNumber, Resources.UnitRegisteredDuplicateSerialNumberCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    e.Cancel = true;
                }
            }

            // A refused edit drops the model that a reset staged, so a later manual TxID edit does
            // not apply it.
            if (e.Cancel) e.Cell.Row.Cells[Columns.UnitsTransmitterModel].Tag = null;
        }

        private void UnitGrid_AfterCellUpdate(object sender, CellEventArgs e)
        {
            if (!e.Cell.Column.Key.Equals(Columns.UnitsTransmitterSerialNumber)) return;

            // A model that a reset message staged is applied with the TxID it came with.
            UltraGridCell model = e.Cell.Row.Cells[Columns.UnitsTransmitterModel];
            // The Tag is set only by ProcessMessage; a typed TxID leaves the model as it is.
            if (model.Tag != null)
            {
                model.Value = model.Tag;
                model.Tag = null;
            }

            string txid = e.Cell.Text;
            // Clearing the TxID raises no TransmitterRegistered.
            if (txid.Length == 0 || txid == "0") return;

            // Copied to a local so that a handler removed on another thread between the test and
            // the call cannot leave it null.
            var handler = _transmitterRegistered;
            if (handler != null)
                handler(this, new TransmitterRegisteredEventArgs(e.Cell.Row.Cells[Columns.UnitsBuildingName].Text, e.Cell.Row.Cells[Columns.UnitsUnitName].Text, txid));
        }

        private void UnitGrid_Leave(object sender, EventArgs e)
        {
            UnsubscribeToTransmitterResets();
        }

        /// <summary>
        /// Listens to the RF network while the TxID cell is active, and stops when focus moves
        /// from it to another cell.
        /// </summary>
        private void HandleActivatedCell()
        {
            // Focus moving onto the TxID cell starts listening; moving from it to any other cell
            // stops it. Moves between other cells change nothing.
            if (ActiveCell == null) return;

            if (ActiveCell.Column.Key.Equals(Columns.UnitsTransmitterSerialNumber))
            {
                // Without an RF network nothing is subscribed, even on the TxID cell.
                if (ManualConnectivityManager.IsRFNetwork) SubscribeToTransmitterResets();
            }
            else if (lastCellActivated.Equals(Columns.UnitsTransmitterSerialNumber))
            {
                UnsubscribeToTransmitterResets();
            }
        }

        private void SubscribeToTransmitterResets()
        {
            // The flag keeps the handler from being added twice when the TxID cell is activated
            // again.
            if (Context.RFMessageHandlerIsActive) return;
            ManualConnectivityManager.SubscribeMessageReceived(Network_MessageReceived);
            Context.RFMessageHandlerIsActive = true;
        }

        private void UnsubscribeToTransmitterResets()
        {
            if (!Context.RFMessageHandlerIsActive) return;
            // The flag is cleared before removing the handler, so a message that is already being
            // delivered returns at its first test.
            Context.RFMessageHandlerIsActive = false;
            ManualConnectivityManager.UnsubscribeMessageReceived(Network_MessageReceived);
        }

        /// <summary>
        /// A reset message of a transmitter (not of a repeater) registers its TxID to the active
        /// row, on the UI thread.
        /// </summary>
        private void Network_MessageReceived(Gateway gateway, GatewayEventInfo evt)
        {
            // Ignored when listening has stopped, or when the message or its source serial number
            // is missing.
            if (!Context.RFMessageHandlerIsActive || evt.Message == null || !evt.Message.SourceSerialNumber.HasValue) return;
            // Compared with true, so a null IsReset counts as no reset.
            if (evt.Message.IsReset != true) return;
            // Repeaters also send resets; they are registered in the repeater grid, not here.
            if (ComPortSnifferGrid.IsEchoStreamRepeater(evt.Message) || ComPortSnifferGrid.IsFARepeater(evt.Message)) return;

            // The transmitter model whose system code equals the message's product model number;
            // null when none does, and the TxID is then converted with the name of a null model
            // ID.
            Guid? modelID = TransmitterModel.ListById.Values.Where(m => m.SystemCode == evt.Message.ProductModelNumber).Select(m => (Guid?)m.ID).FirstOrDefault();
            string txid = SerialNumberType.GetSerialNumberType(Context.ActiveProperty.SerialNumberType)
                .SerialNumberToTxId(evt.Message.SourceSerialNumber.ToString(), TransmitterModel.GetNameById(modelID)).ToString();

            // Example: if the setting were 500 ms, a second reset of TxID 1234 arriving 300 ms
            // after the first is dropped, and one arriving 800 ms after it is registered again.
            if (txid.Equals(lastUsedSerialNumber) && DateTime.UtcNow - lastUsedSerialNumberTime <= RegistrationWindow) return;
            lastUsedSerialNumber = txid;
            lastUsedSerialNumberTime = DateTime.UtcNow;

            // Messages arrive from the network, so the grid is changed only on the main form's UI
            // thread.
            Context.MainForm.BeginInvokeIfRequired(() => ProcessMessage(txid, modelID));
        }

        private void ProcessMessage(string txid, Guid? modelID)
        {
            // Nothing is written while the data logger is synchronizing, while another message is
            // being processed, or with no active row.
            if (DataLoggerClient.IsSynchronizing || IsProcessingMessage || ActiveRow == null || ActiveRow.Cells == null) return;
            IsProcessingMessage = true;
            try
            {
                // The model is staged in the Tag because AfterCellUpdate applies it only once the
                // TxID itself has been accepted.
                ActiveRow.Cells[Columns.UnitsTransmitterModel].Tag = modelID;
                // Through the grid's update events, so the role and duplicate checks apply.
                ActiveRow.Cells[Columns.UnitsTransmitterSerialNumber].SetValue(txid, true);
            }
            finally
            {
                // Cleared in finally, so an exception in the update events cannot block every
                // later reset.
                IsProcessingMessage = false;
            }
        }
    }
}
