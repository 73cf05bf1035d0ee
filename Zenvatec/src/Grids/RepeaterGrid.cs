/*
 * Keeps an editable grid of the active property's repeaters, with location, model, serial number
 * and notes columns, and can fill the serial number from a repeater reset heard over the RF
 * network. While a serial number cell is active on an RF network, the grid listens to gateway
 * messages: a reset is screened for repeats, turned into a txid and passed to the main thread,
 * which writes it into the active row. Each serial number update is checked for duplicates and
 * overwrites first; afterwards it raises RepeaterRegistered and moves on to the next empty row. A
 * row left invalid after an update stays active until it is completed or removed with Escape.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.Combos;
using Zenvatec.DataSources;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.Properties;
using Zenvatec.Security;
using Zenvatec.RFNetwork;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Shared;
using Columns = Zenvatec.Properties.Columns;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using Resources = Zenvatec.Properties.Resources;
using Settings = Zenvatec.Properties.Settings;
using System.Linq;

namespace Zenvatec.Grids
{
    class RepeaterGrid : TapWatchGridBase
    {
        /// <summary>
        /// Key of the cell being left, recorded in BeforeCellDeactivate. HandleActivatedCell reads
        /// it so it stops listening only when the user moves away from the serial number column.
        /// </summary>
        string lastCellActivated = string.Empty;

        /// <summary>
        /// Static, so every RepeaterGrid instance shares it. It is set while ProcessMessage writes
        /// a serial number so that incoming messages do not start a second write.
        /// </summary>
        private static bool IsProcessingMessage = false;
        /// <summary>
        /// Row whose IsValid cell was false after its last update. Row activation keeps sending the
        /// user back to it until it is fixed, deleted or cleared by Escape.
        /// </summary>
        private UltraGridRow errorRow = null;
        private EventHandler<RepeaterRegisteredEventArgs> _repeaterRegistered;
        /// <summary>
        /// A new Guid is placed in the serial cell's Tag while BeforeCellUpdate runs. A non-null
        /// Tag makes both that handler and the message path return early.
        /// </summary>
        private Guid serialEditMarker;
        /// <summary>
        /// Set only while Escape deletes errorRow, so OnBeforeRowsDeleted skips its confirmation
        /// for that one deletion.
        /// </summary>
        private bool escapeKeyPressed = false;
        private delegate void InvokeDelegate(string serialNumber, Guid? networkModel);

        /// <summary>
        /// How long to wait after a repeater is successfully added before processing
        /// a subsequent manual add from the same repeater through the gateway.
        /// This is because typically a physical reset of a repeater will cause multiple
        /// repeaterAdded responses to the gateway but the grid should only process
        /// one of them otherwise the reset will get double registered to the current property.
        /// </summary>
        private readonly TimeSpan RegistrationWindow = new TimeSpan(0, 0, 0, 0, Zenvatec.Properties.Settings.Default.RedundantMessageScreeningWindowDefault);
        /// <summary>
        /// Keeps track of the txid that was last used so this processor can determine
        /// when a repeater has just been reset and subsequent reset messages can be ignored
        /// </summary>
        private string lastUsedSerialNumber = string.Empty;
        /// <summary>
        /// Keeps track of the time that the last serial number was used so this processor can
        /// determine when a repeater has just been reset and subsequent reset messages can be ignored
        /// </summary>
        private DateTime lastUsedSerialNumberTime;

        /// <summary>
        /// Wires every grid event this class handles. The handlers share errorRow, the cell Tags
        /// and the Context flags, so removing one changes how the others behave.
        /// </summary>
        public RepeaterGrid()
            : base()
        {
            Enter += new EventHandler(RepeaterGrid_Enter);
            AfterRowUpdate += new RowEventHandler(RepeaterGrid_AfterRowUpdate);
            AfterRowActivate += RepeaterGrid_AfterRowActivate;
            AfterRowsDeleted += new EventHandler(RepeaterGrid_AfterRowsDeleted);
            BeforeCellDeactivate += new CancelEventHandler(RepeaterGrid_BeforeCellDeactivate);
            InitializeRow += new InitializeRowEventHandler(RepeaterGrid_InitializeRow);
            AfterCellActivate += new EventHandler(RepeaterGrid_AfterCellActivate);
            BeforeCellUpdate += new BeforeCellUpdateEventHandler(RepeaterGrid_BeforeCellUpdate);
            AfterCellUpdate += new CellEventHandler(RepeaterGrid_AfterCellUpdate);
            CellChange += new CellEventHandler(RepeaterGrid_CellChange);
            KeyDown += new KeyEventHandler(RepeaterGrid_KeyDown);
            Leave += RepeaterGrid_Leave;
        }

        /// <summary>
        /// Any cell change marks the property modified. Enter resets the flag, and AfterRowUpdate
        /// and Leave flush it.
        /// </summary>
        private static void RepeaterGrid_CellChange(object sender, CellEventArgs e)
        {
            Context.IsPropertyModified = true;
        }

        private void RepeaterGrid_AfterRowUpdate(object sender, RowEventArgs e)
        {
            Context.FlushPropertyModified();

            errorRow = null;

            // A row counts as valid when it has no IsValid cell or that cell is true. Otherwise
            // the row is remembered as errorRow.
            if (e.Row.Cells[Columns.IsValid] == null || (bool)e.Row.Cells[Columns.IsValid].Value) {
                errorRow = null;
            }
            else
                errorRow = e.Row;
        }

        private void RepeaterGrid_AfterRowsDeleted(object sender, EventArgs e)
        {
            // Deleted rows are no longer in Rows, so errorRow is cleared if it was among them and
            // AfterRowActivate cannot reactivate a removed row.
            if (!Rows.Contains(errorRow))
                errorRow = null;
        }

        private void RepeaterGrid_AfterRowActivate(object sender, EventArgs e)
        {
            // Moving to another row while an invalid row is pending shows the message and
            // reactivates errorRow. When errorRow itself becomes active, the ActiveRow comparison
            // stops the message from repeating.
            if ((errorRow != null) && (errorRow != ActiveRow)) {
                TopMostMessageBox.Show(Resources.DataIncompleteErrorText,
                                       Resources.DataIncompleteErrorCaption,
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Hand);
                errorRow.Activate();
            }
        }
        private static void RepeaterGrid_Enter(object sender, EventArgs e)
        {
            // Entering the grid starts a clean modified state for this editing session.
            Context.IsPropertyModified = false;
        }
        /// <summary>
        /// e.Tool is cast to StateButtonTool, so this handler only suits state buttons. When the
        /// button is checked and the serial cell is active, listening for resets begins.
        /// </summary>
        public void RepeaterGrid_ToolClick(object sender, ToolClickEventArgs e)
        {
            if (!ManualConnectivityManager.IsRFNetwork)
            {
                // Off an RF network the shared listening flag is turned off and no subscription is
                // attempted.
                Context.RFMessageHandlerIsActive = false;
                return;
            }
            
            StateButtonTool tool = (StateButtonTool)e.Tool;

            if (tool.Checked) {
                HandleActivatedCell();
            }
        }

        /// <summary>
        /// Order matters: the base setup runs, then the data source is bound, then the post-bind
        /// setup, and only then can the model column get its combo editor.
        /// </summary>
        public override void SetDataSource()
        {
            base.SetDataSource();

            DataSource = new RepeatersDataSource();

            PostSetDataSource();

            UltraGridColumn column = DisplayLayout.Bands[0].Columns[Columns.RepeatersModel];

            column.EditorComponent = new RepeaterModelCombo();
            column.Style = ColumnStyle.DropDownList;

            // A new data source means any previously remembered invalid row no longer applies.
            errorRow = null;
        }
        public override void SetInitialSettings()
        {
            DisplayLayout.Bands[0].Columns[Columns.RepeatersLocation].Width = Settings.Default.ColumnWidthExtraLarge;
            DisplayLayout.Bands[0].Columns[Columns.RepeatersModel].Width = Settings.Default.ColumnWidthSmall;
            DisplayLayout.Bands[0].Columns[Columns.RepeatersSerialNumber].Width = Settings.Default.ColumnWidthSmall;
        }

        public override void SetPostInitialSettings()
        {
            // Masked editing can leave leading '_' prompt characters, which AfterCellUpdate trims
            // from the text.
            DisplayLayout.Bands[0].Columns[Columns.RepeatersSerialNumber].Style = ColumnStyle.MaskedEditWithAllowEditOptions;
        }

        protected override void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
        {
            // The built-in delete prompt is replaced by this one, which defaults to No. Escape
            // deleting errorRow skips the prompt altogether.
            e.DisplayPromptMsg = false;

            if (escapeKeyPressed || TopMostMessageBox.Show("Are you sure you want to delete this repeater and all its associated data?", "Confirm Action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                base.OnBeforeRowsDeleted(e);
            else
                e.Cancel = true;

            // Reset after every deletion attempt so only the Escape-driven deletion skips the
            // question.
            escapeKeyPressed = false;
        }

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout(e);

            DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
            DisplayLayout.GroupByBox.Hidden = true;
            // The role branch below replaces this AllowAddNew value.
            DisplayLayout.Override.AllowAddNew = AllowAddNew.FixedAddRowOnTop;
            DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.True;
            DisplayLayout.Override.FilterUIType = FilterUIType.FilterRow;
            DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;
            DisplayLayout.Override.RowSizing = RowSizing.AutoFree;
            DisplayLayout.TabNavigation = TabNavigation.NextCell;
            DisplayLayout.Bands[0].Columns[Columns.IsValid].Hidden = true;
            DisplayLayout.Bands[0].Columns[Columns.RepeatersLocation].MaxLength = 25;
            DisplayLayout.Bands[0].Columns[Columns.RepeatersNotes].MaxLength = ColumnLength.RepeaterGrid.Notes;
            DisplayLayout.Bands[0].Columns[Columns.RepeatersNotes].CellMultiLine = DefaultableBoolean.True;

            // Roles above ViewOnly may add, delete and edit rows; all other roles get a read-only
            // grid.
            if (SecurityClient.IsGreaterThan(TapWatch.Shared.Security.Role.ViewOnly))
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
        /// Explicit accessors store handlers in _repeaterRegistered, which InvokeRepeaterRegistered
        /// raises.
        /// </summary>
        public event EventHandler<RepeaterRegisteredEventArgs> RepeaterRegistered {
            add { _repeaterRegistered += value; }
            remove { _repeaterRegistered -= value; }
        }
        private static void RepeaterGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Rows resize to their content, which matters for the multiline notes column.
            e.Row.PerformAutoSize();
        }

        /// <summary>
        /// Called right after AddNew. It leaves edit mode, activates the Location cell of the new
        /// active row and enters edit mode again, so typing goes straight into the location.
        /// </summary>
        private void CreateNewRow()
        {
            PerformAction(UltraGridAction.ExitEditMode);
            ActiveRow.Cells[Columns.RepeatersLocation].Activate();
            PerformAction(UltraGridAction.EnterEditMode);
        }

        private void InvokeRepeaterRegistered(RepeaterRegisteredEventArgs e)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null call.
            var handler = _repeaterRegistered;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Runs for a reset that survived screening. It does nothing while data is synchronizing,
        /// while a message is being written, for view-only roles, or when no row is active.
        /// </summary>
        private void NetworkConnectionRepeaterAddedEndPointReceived(object sender, RepeaterMessageReceivedEventArgs e)
        {
            // Exit if no arguments are null or there isn't an active row
            if (DataLoggerClient.IsSynchronizing || IsProcessingMessage || !SecurityClient.IsGreaterThan(TapWatch.Shared.Security.Role.ViewOnly)) return;
            if (ActiveRow == null) return;

            // A non-null Tag means BeforeCellUpdate is still validating this row, so the message
            // is dropped rather than starting a second update.
            if (ActiveRow.Cells[Zenvatec.Properties.Columns.RepeatersSerialNumber].Tag != null) return;

            // Grid must be in serial number cell and not just sitting it in and not active...
            if (ActiveCell != null && ActiveCell.Column.Key.Equals(Columns.RepeatersSerialNumber))
            {
                if (ActiveRow.Cells[Zenvatec.Properties.Columns.RepeatersSerialNumber].Tag != null) return;
                    if (e.GatewayEventInfo.Message != null && e.GatewayEventInfo.Message.SourceSerialNumber.HasValue)
                    {
                        string name = string.Empty;
                        // If no network model has a matching system code, FirstOrDefault gives an
                        // empty Guid, the name stays empty, and that empty name is passed to the
                        // txid conversion.
                        var txModelID = NetworkModel.ListById.Values.Where(m => m.SystemCode == e.GatewayEventInfo.Message.ProductModelNumber).Select(m => m.ID).FirstOrDefault();
                        if (!txModelID.IsEmpty())
                            name = NetworkModel.ListById[txModelID].Name;

                        var txid = SerialNumberType.GetSerialNumberType(Context.ActiveProperty.SerialNumberType).SerialNumberToTxId(e.GatewayEventInfo.Message.SourceSerialNumber.ToString(), name).ToString();

                        // Invoking the handler to run on the main thread. Other functions it calls will throw an exception otherwise.
                        Context.MainForm.BeginInvokeIfRequired(() => ProcessMessage(txid, txModelID));
                    }
            }
        }

        // Called from invoke delegate
        // We have to invoke ProcessMessage as it changes the main forms title which can only be done via the main thread.
        // Failure to use the main thread for this changes it throws an exception.
        private void ProcessMessage(string serialNumber, Guid? networkModel)
        {
            // The same guards are checked again, because the call runs later on the main thread
            // and the state may have changed.
            if (DataLoggerClient.IsSynchronizing || string.IsNullOrEmpty(serialNumber) || IsProcessingMessage) return;
            IsProcessingMessage = true;

            if (ActiveRow != null)
            {
                // Translate the serial number to the UI appropriate version (decimal or hex) then save the json message number to the active cell.
                ActiveRow.Cells[Columns.RepeatersModel].Tag = networkModel.IsNullOrEmpty() ? (Guid?)NetworkModel.GetIdBySystemCode("FA5570") : networkModel;
                ActiveRow.Cells[Columns.RepeatersSerialNumber].SetValue(serialNumber, true);
            }
            Context.IsPropertyModified = true;
            // The flag is cleared only after the value is written, so messages arriving during the
            // write are ignored.
            IsProcessingMessage = false;
        }

        /// <summary>
        /// This method is used to monitor celll activation to determine if checking for
        /// repeater resets is needed.  If it is, the event handler is enabled.  If it isn't
        /// the event handler is disabled.
        /// </summary>
        /// <param name="sender">The sender of the event (this grid)</param>
        /// <param name="e">The event args.</param>
        private void RepeaterGrid_AfterCellActivate(object sender, EventArgs e)
        {
            HandleActivatedCell();
        }

        /// <summary>
        /// The two checks are separate. Activating the serial column subscribes, on RF networks
        /// only; activating any other column unsubscribes, but only when the previous cell was the
        /// serial column. A null ActiveCell does neither.
        /// </summary>
        private void HandleActivatedCell()
        {
            if ((ActiveCell != null) && (ActiveCell.Column.Key.Equals(Columns.RepeatersSerialNumber)) && ManualConnectivityManager.IsRFNetwork)
            {
                SubscribeToRepeaterAddedEndPointEvent();
            }
            if ((ActiveCell != null) && (ActiveCell.Column.Key.Equals(Columns.RepeatersSerialNumber) == false))
            {
                if (lastCellActivated.Equals(Columns.RepeatersSerialNumber)) UnsubscribeToRepeaterAddedEvent();
            }
        }

        /// <summary>
        /// A row is complete when location and model are both non-null, non-DBNull and non-empty.
        /// Serial number and notes are not required.
        /// </summary>
        private static bool IsRowValid(UltraGridRow row)
        {
            var location = row.Cells[Columns.RepeatersLocation].Value;
            var txModelNumber = row.Cells[Columns.RepeatersModel].Value;

            if (Utility.IsNullOrDBNullOrEmpty(location) || Utility.IsNullOrDBNullOrEmpty(txModelNumber))
                return false;

            return true;
        }

        private void RepeaterGrid_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // Only serial number updates register a repeater; all other columns return here.
            if (!e.Cell.Column.Key.Equals(Columns.RepeatersSerialNumber)) return;
                        
            // Applies the model that ProcessMessage parked in the Tag, then clears the Tag so it
            // is applied only once.
            if (e.Cell.Row.Cells[Columns.RepeatersModel].Tag != null)
            {
                e.Cell.Row.Cells[Columns.RepeatersModel].Value = e.Cell.Row.Cells[Columns.RepeatersModel].Tag;
                e.Cell.Row.Cells[Columns.RepeatersModel].Tag = null;    
            }
            
            string location = ActiveCell.Row.Cells[Columns.RepeatersLocation].Text;
            // Masked prompt characters are removed, for example "__12345" becomes "12345".
            string serialNumber = e.Cell.Text.TrimStart('_');

            // Raised and reported for every serial update, even when the row is still incomplete.
            InvokeRepeaterRegistered(new RepeaterRegisteredEventArgs(location, serialNumber));
            Context.SetStatusMessage(string.Format("TxID {0} registered to '{1}'.", serialNumber, location));

            // Only a complete row moves the cursor on; an incomplete one keeps focus so the user
            // can finish it.
            if (IsRowValid(e.Cell.Row))
            {
                bool found = false;

                foreach (UltraGridRow newRow in Rows)
                {
                    // Looks only at rows after the current one whose serial text is empty. For
                    // example, if the active row has index 2, row 3 has a serial and row 4 is
                    // blank, row 4's serial cell is activated.
                    if (newRow.Index > ActiveCell.Row.Index && newRow.Cells[Columns.RepeatersSerialNumber].Text.Length == 0)
                    {
                        newRow.Cells[Columns.RepeatersSerialNumber].Activate();
                        found = true;
                        break;
                    }
                }

                if (!found) {
                    // When no later blank row exists, a new row is added and editing moves to its
                    // Location cell.
                    DisplayLayout.Bands[0].AddNew();
                    CreateNewRow();
                }
            }

            Context.IsPropertyModified = true;
        }
        
        private void RepeaterGrid_BeforeCellDeactivate(object sender, CancelEventArgs e)
        {
            // Runs before activation changes, so ActiveCell is still the cell being left; its key
            // is saved for HandleActivatedCell.
            lastCellActivated = ActiveCell.Column.Key;

            // The waiting status is cleared only if it is still shown, so other status messages
            // are kept.
            if (lastCellActivated == Columns.RepeatersSerialNumber && Context.MainForm.statusBar.Panels[1].Text == Resources.StatusBarWaitingforRepeaterReset)
                Context.SetStatusMessage(string.Empty);
        }

        private void RepeaterGrid_BeforeCellUpdate(object sender, BeforeCellUpdateEventArgs e)
        {
            // Serial number changes need FieldTechnician or higher; a lower role cancels the
            // update outright.
            if (e.Cell.Column.Key.Equals(Columns.RepeatersSerialNumber) && !SecurityClient.IsGreaterThanOrEquals(TapWatch.Shared.Security.Role.FieldTechnician)) {
                e.Cancel = true;
                return;
            }

            if (!e.Cell.Column.Key.Equals(Columns.RepeatersSerialNumber))
                return;

            if (ActiveRow != null)
            {
                // A Tag that is already set means validation for this row is in progress, for
                // example re-entered while a message box is open, so the nested call returns.
                if (ActiveRow.Cells[Columns.RepeatersSerialNumber].Tag != null) return;
                serialEditMarker = Guid.NewGuid();
                ActiveRow.Cells[Columns.RepeatersSerialNumber].Tag = serialEditMarker;
            }

            // Null, DBNull and empty values are all treated as an empty string before comparing.
            var newSerialNumber = !Utility.IsNullOrDBNullOrEmpty(e.NewValue) ? (string)e.NewValue : string.Empty;
            var currSerialNumber = !Utility.IsNullOrDBNullOrEmpty(e.Cell.Value) ? (string)e.Cell.Value : string.Empty;

            // If there isn't anything in the new field the user is backing out of a repeater field so ask for confirmation.
            if (string.IsNullOrEmpty(newSerialNumber) || (string)e.NewValue == "0")
            {
                // Clearing an existing non-zero serial needs confirmation; any answer other than
                // Yes cancels the update.
                if ((currSerialNumber.Length > 0) && (currSerialNumber != "0") && (TopMostMessageBox.Show(Resources.RepeaterAlreadyRegisteredText, Resources.RepeaterAlreadyRegisteredCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.Yes))
                    e.Cancel = true;
            }
            else
            {
                // A number whose top byte is zero is treated as a serial number and converted to a
                // txid, for example "123456" & 0xFF000000 is 0. A value such as 16777216
                // (0x01000000) keeps its text.
                if (!string.IsNullOrEmpty(newSerialNumber) && (uint.Parse(newSerialNumber) & 0xFF000000) == 0)
                    newSerialNumber = SerialNumberType.GetSerialNumberType(Context.ActiveProperty.SerialNumberType).SerialNumberToTxId(newSerialNumber, null).ToString();

                // It is for the rare possibility that this grids edit mode has been terminated using the mouse button
                // and the grid then tries to go back in edit mode to detect what the user actually did.
                if (newSerialNumber != currSerialNumber)
                {
                    // The cache context is disposed in the finally block, even when a message box
                    // or lookup throws.
                    var context = Context.GetCacheDataContext();
                    try
                    {
                        var repeaters = context.Repeaters.Where(r => r.PropertyID == Context.ActivePropertyID).ToList();
                        Repeater registeredRepeater = null;
                        foreach (Repeater repeater in repeaters)
                        {
                            // Each stored serial number is compared with the new txid converted
                            // back using that repeater's own model name, so repeaters of different
                            // models are matched correctly.
                            if (repeater.SerialNumber == SerialNumberType.GetSerialNumberType(Context.ActiveProperty.SerialNumberType).TxIdToSerialNumber(newSerialNumber, NetworkModel.GetById(repeater.NetworkModelID).Name))
                            {
                                registeredRepeater = repeater;
                                break;
                            }
                        }
                        
                        // A duplicate within the active property is rejected. The message names
                        // the other repeater's location, or shows the unknown text when that
                        // location is empty.
                        if (registeredRepeater != null)
                        {
                            if (!string.IsNullOrEmpty(registeredRepeater.Location))
                            {
                                TopMostMessageBox.Show(string.Format(Resources.RepeaterRegisteredDuplicateSerialNumber, registeredRepeater.Location), Resources.UnitRegisteredDuplicateSerialNumberCaption, MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                TopMostMessageBox.Show(string.Format(Resources.RepeaterRegisteredDuplicateSerialNumber, Resources.UnknownText), Resources.UnitRegisteredDuplicateSerialNumberCaption,
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            }
                            e.Cancel = true;
                        }
                        else
                        {
                            // This if and it's contents are here because the grid didnt know if the use pressed enter or the mouse button.
                            if (ActiveCell != null)
                            {
                                // Replacing a non-empty, non-zero serial asks for confirmation;
                                // any answer other than Yes cancels.
                                if (((e.Cell.Text.Length > 0) && !Utility.IsNullOrDBNullOrEmpty(e.Cell.Value) && (string)e.Cell.Value != "0") && (TopMostMessageBox.Show(Resources.RepeaterAlreadyRegisteredText, Resources.RepeaterAlreadyRegisteredCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.Yes))
                                {
                                    e.Cancel = true;
                                }
                            }
                            else {
                                // With no active cell the update is cancelled.
                                e.Cancel = true;
                            }
                        }
                    }
                    finally
                    {
                        if (context != null) context.Dispose();
                    }
                }
            }

            // A cancelled update drops the model parked by ProcessMessage so it is not applied by
            // a later update.
            if (e.Cancel) e.Cell.Row.Cells[Columns.RepeatersModel].Tag = null;
            // Clearing the marker lets the next serial update and the next reset message go
            // through.
            if (ActiveRow != null) ActiveRow.Cells[Columns.RepeatersSerialNumber].Tag = null;
        }

        private void RepeaterGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape leaves the cell. If the active row is the invalid row, it is deleted without
            // a prompt, and errorRow is forgotten in either case.
            if (e.KeyValue == (int)Keys.Escape)
            {
                if (ActiveCell != null) ActiveCell.Activated = false;
                if ((ActiveRow == errorRow) && (errorRow != null))
                {
                    escapeKeyPressed = true;
                    errorRow.Delete();
                }
                errorRow = null;
            }
            else
            {
                // Shift combinations and Tab always pass, so navigation keeps working in the
                // serial column.
                if (e.Shift || e.KeyValue == (int)Keys.Tab) return;
                // Typing into the serial cell needs NetworkAdministrator or higher; for other
                // roles the serial can only arrive from a repeater reset.
                if (ActiveCell != null && ActiveCell.Column.Key.Equals(Columns.RepeatersSerialNumber) && !SecurityClient.IsGreaterThanOrEquals(TapWatch.Shared.Security.Role.NetworkAdministrator))
                    e.SuppressKeyPress = true;
            }
        }
        /// <summary>
        /// Causes this object to listen to messages from repeaters being added.  If a repeater is
        /// added while this object is listening to those events, it will automatically start the
        /// registration process with the repeater that was just addeds
        /// </summary>
        private void SubscribeToRepeaterAddedEndPointEvent()
        {
            // The shared Context flag keeps the handler from being subscribed twice.
            if (Context.RFMessageHandlerIsActive) return;
            ManualConnectivityManager.SubscribeMessageReceived(Network_MessageReceived);
            Context.RFMessageHandlerIsActive = true;
            Context.SetStatusMessage(Resources.StatusBarWaitingforRepeaterReset);
        }

        private void Network_MessageReceived(Gateway gateway, GatewayEventInfo evt)
        {
            // Messages that arrive after listening was switched off are ignored.
            if (!Context.RFMessageHandlerIsActive) return;

            if ((evt.Message != null) && (ComPortSnifferGrid.IsEchoStreamRepeater(evt.Message) || ComPortSnifferGrid.IsFARepeater(evt.Message)))
            {
                // Only reset messages from either repeater kind start a registration; a null or
                // false IsReset is ignored.
                if ((evt.Message.IsReset == null) || (evt.Message.IsReset == false)) return;

                // Screen out repeater reset messages that are too close to each other.  This is typical
                // when someone physically resets a repeater and we get multiple resets.
                string serialNumber = SerialNumberType.GetSerialNumberType(Context.ActiveProperty.SerialNumberType).SerialNumberToTxId(evt.Message.SourceSerialNumber.ToString(), evt.Message.ProductModelNumber).ToString();

                // Repeated resets from one repeater are dropped inside the window. For example,
                // with a 2000 ms setting, txid X at 0 s is processed, X again at 1.5 s is skipped,
                // and a different txid Y is processed at once.
                if (!serialNumber.Equals(lastUsedSerialNumber) || DateTime.UtcNow - lastUsedSerialNumberTime > RegistrationWindow) {
                    lastUsedSerialNumber = serialNumber;
                    lastUsedSerialNumberTime = DateTime.UtcNow;

                    NetworkConnectionRepeaterAddedEndPointReceived(this, new RepeaterMessageReceivedEventArgs(gateway, evt));
                }
            }
        }

        /// <summary>
        /// Removes the subscription to repeater added events.
        /// </summary>
        private void UnsubscribeToRepeaterAddedEvent()
        {
            // The shared flag is cleared before unsubscribing so that any message still in
            // progress is dropped by Network_MessageReceived.
            if (!Context.RFMessageHandlerIsActive) return;

            Context.RFMessageHandlerIsActive = false;
            ManualConnectivityManager.UnsubscribeMessageReceived(Network_MessageReceived);
            // The waiting text is cleared only if it is still shown.
            if (Context.MainForm.statusBar.Panels[1].Text == Resources.StatusBarWaitingforRepeaterReset)
                Context.SetStatusMessage(string.Empty);
        }

        /// <summary>
        /// Leaving the grid always stops listening for resets and flushes the modified state.
        /// </summary>
        private void RepeaterGrid_Leave(object sender, EventArgs e)
        {
            UnsubscribeToRepeaterAddedEvent();
            Context.FlushPropertyModified();
        }
    }
}
