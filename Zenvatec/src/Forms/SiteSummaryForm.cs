/*
 * Edits the active property's record and two system-level settings on a two-column layout of
 * captioned editors. LoadProperty reads the property with the active ID from the cache database
 * and fills the editors under the loading flag. It then marks the form clean; any later edit marks
 * it dirty through ValueChanged. Save checks the name, then writes the property and the serial
 * port in one SiteDataChanges.Submit. It then sets the connection method through DataLoggerClient
 * and refreshes Context.ActiveProperty and the window title. The form joins the main window's
 * CancelableSaveCheck when built and leaves it when closed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Zenvatec.Combos;
using Zenvatec.DataSources;
using Zenvatec.Properties;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using Zenvatec.TapWatch.Shared.Security;
using Property = Zenvatec.TapWatch.Databases.DataEntities.Property;

namespace Zenvatec.Forms
{
    /// <summary>
    /// The active property's own fields, the first tab of its detail: name, code, address, network,
    /// number of gateways, supervision window and FA site type, with the connection method and the
    /// RF network's serial port of this system. Save writes them to the cache database; unsaved
    /// edits are asked about before the Main window leaves the page.
    /// </summary>
    public class SiteSummaryForm : TapWatchFormBase
    {
        /// <summary>
        /// Captions go in column 0 and editors in column 1; RowCount grows by one with each row
        /// that AddRow adds.
        /// </summary>
        private readonly TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true, Padding = new Padding(8) };
        private readonly TextBox nameEditor = new TextBox();
        private readonly TextBox codeEditor = new TextBox();
        private readonly TextBox streetAddressEditor = new TextBox();
        private readonly TextBox cityEditor = new TextBox();
        private readonly TextBox stateEditor = new TextBox();
        private readonly TextBox zipCodeEditor = new TextBox();
        private readonly PropertyNetworkCombo networkCombo = new PropertyNetworkCombo();
        private readonly NumberOfGatewaysCombo numberOfGatewaysCombo = new NumberOfGatewaysCombo();
        private readonly SupervisionWindowCombo supervisionWindowCombo = new SupervisionWindowCombo();
        private readonly FaTxIdFormatCombo faSiteTypeCombo = new FaTxIdFormatCombo();
        private readonly RdlConnectionMethodCombo connectionMethodCombo = new RdlConnectionMethodCombo();
        private readonly SerialPortCombo serialPortCombo = new SerialPortCombo();
        private readonly Button saveButton = new Button { Text = "Save", AutoSize = true };
        /// <summary>
        /// True while LoadProperty fills the editors, so the resulting change events do not mark
        /// the form dirty.
        /// </summary>
        private bool loading;
        /// <summary>The property whose fields the form shows; its edits are saved to it.</summary>
        private Guid? loadedPropertyID;

        public SiteSummaryForm()
        {
            Text = "Site Summary";
            AddRow("Site Name", nameEditor);
            AddRow("Property ID", codeEditor);
            AddRow("Street Address", streetAddressEditor);
            AddRow("City", cityEditor);
            AddRow("State", stateEditor);
            AddRow("Zip Code", zipCodeEditor);
            AddRow("Network", networkCombo);
            AddRow("Number of Gateways", numberOfGatewaysCombo);
            AddRow("Supervision Window (hours)", supervisionWindowCombo);
            AddRow("FA Site Type", faSiteTypeCombo);
            AddRow("Connection Method", connectionMethodCombo);
            AddRow("Serial Port", serialPortCombo);
            // The Save button takes column 1 of a new row below the last field; RowCount++ uses
            // the old count as the row index, then increments it.
            layout.Controls.Add(saveButton, 1, layout.RowCount++);
            Controls.Add(layout);

            // Text boxes report edits through TextChanged and the combos through ValueChanged;
            // both go to Editor_ValueChanged.
            foreach (Control editor in new Control[] { nameEditor, codeEditor, streetAddressEditor, cityEditor, stateEditor, zipCodeEditor })
                editor.TextChanged += Editor_ValueChanged;
            foreach (var combo in new Infragistics.Win.UltraWinEditors.UltraComboEditor[] { networkCombo, numberOfGatewaysCombo, supervisionWindowCombo, faSiteTypeCombo, connectionMethodCombo, serialPortCombo })
                combo.ValueChanged += Editor_ValueChanged;
            saveButton.Click += (sender, e) => Save();

            Activated += Form_Activated;
            FormClosed += Form_FormClosed;
            // The handler is removed again in Form_FormClosed, so the main window does not keep
            // calling a closed form.
            if (Context.MainForm != null)
                Context.MainForm.CancelableSaveCheck += MainForm_CancelableSaveCheck;
        }

        /// <summary>
        /// The Main window's title while a tab of the active property's detail is shown.
        /// </summary>
        internal static string SiteTitle
        {
            get
            {
                // With no active property, the title gets an empty name and code.
                Property property = Context.ActiveProperty;
                return string.Format(Resources.ApplicationTitleSiteSummary, Resources.ApplicationTitleCaption,
                                     property != null ? property.Name : string.Empty, property != null ? property.Code : string.Empty);
            }
        }

        internal override string MdiFormTitle
        {
            get { return SiteTitle; }
        }

        public override void SecureForm()
        {
            InitializeToolbar();
            // Edit rights are set after the toolbar, since both depend on the current user and
            // property.
            UpdateFormState();
        }

        internal override void InitializeToolbar()
        {
            if (MdiParent == null) return;

            Context.MainForm.ConfigureTool("ConnectTo", true, true);
            Context.MainForm.ConfigureTool("Disconnect", true, true);
            Context.MainForm.ConfigureTool("FileConnectSynchronize", true, true);
            Context.MainForm.ConfigureTool("Export", true, true);
            Context.MainForm.ConfigureTool("ExportBackupFile", true, true);
            ManualConnectivityManager.UpdateConnectivityButtonsEnabledStatus();
        }

        /// <summary>Editing needs more than a view-only key for the property.</summary>
        internal override void UpdateFormState()
        {
            bool canEdit = SecurityClient.IsGreaterThan(Role.ViewOnly, Context.ActiveProperty);
            foreach (Control control in layout.Controls)
            {
                // Captions stay enabled. Every other control in the layout follows canEdit,
                // including the Save button, which the next line sets again.
                if (!(control is Label)) control.Enabled = canEdit;
            }
            // Save needs both edit rights and unsaved edits.
            saveButton.Enabled = canEdit && IsDirty;
        }

        /// <summary>After a sync, the fields are read again unless they hold unsaved edits.</summary>
        internal override void FetchData()
        {
            // Unsaved edits are kept in place, even if the sync changed the record.
            if (!IsDirty) LoadProperty();
        }

        private void AddRow(string caption, Control editor)
        {
            // Every editor gets the same width so the column lines up.
            editor.Width = 250;
            layout.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, layout.RowCount);
            layout.Controls.Add(editor, 1, layout.RowCount);
            layout.RowCount++;
        }

        private void LoadProperty()
        {
            Property property;
            // The query runs inside the using block and the context is disposed before the editors
            // are filled.
            Guid? id = Context.ActivePropertyID;
            using (TapWatchDataContext context = Context.GetCacheDataContext())
                property = context.Properties.FirstOrDefault(p => p.ID == id);
            // When no property matches the active ID, the editors and loadedPropertyID stay as
            // they were.
            if (property == null) return;

            loadedPropertyID = property.ID;
            loading = true;
            // The finally block clears loading even if an assignment throws, so later edits are
            // not silently ignored.
            try
            {
                nameEditor.Text = property.Name;
                codeEditor.Text = property.Code;
                streetAddressEditor.Text = property.StreetAddress;
                cityEditor.Text = property.City;
                stateEditor.Text = property.State;
                zipCodeEditor.Text = property.ZipCode;
                // A null network key selects the Guid.Empty entry.
                networkCombo.Value = property.NetworkKey ?? Guid.Empty;
                numberOfGatewaysCombo.Value = property.NumberOfGateways;
                supervisionWindowCombo.Value = property.SupervisionWindow;
                // The stored int is shown as its FASiteTypes value; null clears the selection.
                faSiteTypeCombo.Value = property.FaSiteType.HasValue ? (object)(TapWatchProperty.FASiteTypes)property.FaSiteType.Value : null;
            }
            finally
            {
                loading = false;
            }
            // Marked clean after the fill, so the load does not count as an edit. Marking the data
            // source initialized stops Form_Activated from reloading unless the active property
            // changes.
            MarkClean();
            MarkDataSourceInitialized();
            UpdateFormState();
        }

        /// <summary>
        /// Writes the fields to the property shown and the system settings; false when a field is
        /// not valid or the save failed.
        /// </summary>
        private bool Save()
        {
            // Nothing has been loaded yet, so there is no record to write to.
            if (loadedPropertyID == null) return false;
            // Trimming makes a name of only spaces count as empty: "  " has length 0.
            if (nameEditor.Text.Trim().Length == 0)
            {
                TopMostMessageBox.Show("Site Name is required.", Resources.SiteSummaryInvalidDataCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // The ID and user name are copied to locals before the submit callback uses them.
            Guid id = loadedPropertyID.Value;
            string user = SiteDataChanges.UserName;
            // Submit reports whether the changes were committed; the callback makes its edits on
            // the context it is given.
            bool saved = SiteDataChanges.Submit(context =>
            {
                // First, unlike FirstOrDefault in LoadProperty, expects the row to still exist.
                Property property = context.Properties.First(p => p.ID == id);
                property.Name = nameEditor.Text.Trim();
                property.Code = codeEditor.Text.Trim();
                // Name and code are trimmed; the address fields are stored as typed.
                property.StreetAddress = streetAddressEditor.Text;
                property.City = cityEditor.Text;
                property.State = stateEditor.Text;
                property.ZipCode = zipCodeEditor.Text;
                property.NetworkKey = (Guid?)networkCombo.Value;
                property.NumberOfGateways = (int?)numberOfGatewaysCombo.Value;
                property.SupervisionWindow = (int?)supervisionWindowCombo.Value;
                // The selected FASiteTypes value is stored as its int, and no selection as null.
                property.FaSiteType = faSiteTypeCombo.Value == null ? (int?)null : (int)faSiteTypeCombo.Value;
                property.LastModified = DateTime.UtcNow;
                property.LastModifier = user;
                property.ModifiedBy = user;

                // The serial port is written only when a settings row exists; none is created
                // here.
                SystemSettings systemSettings = context.SystemSettings.FirstOrDefault();
                if (systemSettings != null)
                    systemSettings.SerialPort = (string)serialPortCombo.Value;
            });
            if (!saved) return false;

            // Set outside the submit, and only after it succeeded.
            DataLoggerClient.SetRdlConnectionMethod((string)connectionMethodCombo.Value);
            // Context.ActiveProperty is replaced only if this form's property is still the active
            // one, so the title and other forms see the saved name and code.
            if (Context.ActivePropertyID == id)
            {
                using (TapWatchDataContext context = Context.GetCacheDataContext())
                    Context.ActiveProperty = context.Properties.First(p => p.ID == id);
            }
            MarkClean();
            UpdateFormState();
            // MdiFormTitle is rebuilt from the refreshed ActiveProperty.
            if (MdiParent != null) MdiParent.Text = MdiFormTitle;
            return true;
        }

        private void Editor_ValueChanged(object sender, EventArgs e)
        {
            if (!loading) ValueChanged();
        }

        /// <summary>
        /// Reads the fields when first shown, and when another property has become the active one
        /// (unless they hold unsaved edits, which stay with their property).
        /// </summary>
        private void Form_Activated(object sender, EventArgs e)
        {
            // The first activation always loads. Later, if A was loaded and B is now active, the
            // form reloads for B only when it holds no unsaved edits.
            if (!Context.InitializingSiteForms && (!IsDataSourceInitialized || (!IsDirty && loadedPropertyID != Context.ActivePropertyID)))
                LoadProperty();
        }

        /// <summary>
        /// Before the Main window leaves the page: unsaved edits are saved (Yes), dropped (No), or
        /// kept on the page (Cancel, or a save that failed).
        /// </summary>
        private void MainForm_CancelableSaveCheck(object sender, CancelEventArgs e)
        {
            // Nothing to ask when there are no edits, or when another handler has already
            // cancelled.
            if (!IsDirty || e.Cancel) return;

            DialogResult answer = TopMostMessageBox.Show(Resources.SiteSummaryInvalidDataMessage, Resources.SiteSummaryInvalidDataCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            // Yes with a failed Save cancels too. No marks the form clean, so the edits are
            // dropped and the next FetchData or activation may reload.
            if (answer == DialogResult.Cancel || (answer == DialogResult.Yes && !Save()))
                e.Cancel = true;
            else if (answer == DialogResult.No)
                MarkClean();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detaches the handler attached in the constructor, if the main window exists.
            if (Context.MainForm != null)
                Context.MainForm.CancelableSaveCheck -= MainForm_CancelableSaveCheck;
        }
    }
}
