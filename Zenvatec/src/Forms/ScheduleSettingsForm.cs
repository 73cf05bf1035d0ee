/*
 * Shows and edits the scheduler settings held in the first SystemSettings row of the cache
 * database. The constructor fills the format list, loads the row into the editors with the loading
 * flag set, and only then attaches the change handlers, so the first load never writes back. Every
 * later change goes through SettingChanged to SaveSettings. SaveSettings opens a fresh data
 * context, finds or inserts the row, writes all five values together and reports in the status
 * bar. The browse button saves on its own after a folder is picked.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.OutFileExport;
using Zenvatec.Properties;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.Forms
{
    /// <summary>
    /// The scheduler's settings, kept in the cache database's SystemSettings row: how often a
    /// failed connection is retried, how many periods a sync reads, and the out file's format,
    /// folder and time stamp. Each change is saved at once (the folder when its editor is left).
    /// </summary>
    public class ScheduleSettingsForm : TapWatchFormBase
    {
        private NumericUpDown retriesEditor;
        private NumericUpDown periodsToSyncEditor;
        private UltraComboEditor outFileFormatCombo;
        private UltraTextEditor outFileDestinationEditor;
        private UltraCheckEditor appendTimestampCheckEditor;
        /// <summary>
        /// True while LoadSettings assigns editor values, so any change events raised by those
        /// assignments skip saving.
        /// </summary>
        private bool loading;

        public ScheduleSettingsForm()
        {
            InitializeComponent();
            // Each item uses the type's Name as both value and display text, so the combo's Value
            // is a name string; SaveSettings casts it to string and LoadSettings sets it from a
            // name.
            foreach (OutFileValueType outFileValueType in OutFileValueType.All)
                outFileFormatCombo.Items.Add(outFileValueType.Name, outFileValueType.Name);
            LoadSettings();

            retriesEditor.ValueChanged += SettingChanged;
            periodsToSyncEditor.ValueChanged += SettingChanged;
            outFileFormatCombo.ValueChanged += SettingChanged;
            appendTimestampCheckEditor.CheckedChanged += SettingChanged;
            // Validated is raised after the editor loses focus, so a typed path is saved once
            // rather than on every keystroke.
            outFileDestinationEditor.Validated += SettingChanged;
            outFileDestinationEditor.EditorButtonClick += outFileDestinationEditor_EditorButtonClick;
        }

        public override void SecureForm()
        {
            InitializeToolbar();
        }

        internal override string MdiFormTitle
        {
            get { return string.Format(Resources.ApplicationTitleScheduler, Resources.ApplicationTitleCaption); }
        }

        internal override void InitializeToolbar()
        {
            // The toolbar belongs to the MDI main window, so a form shown outside it leaves the
            // tools alone.
            if (this.MdiParent != null)
            {
                Context.MainForm.ConfigureTool("Disconnect", true, true);
            }
        }

        internal override void UpdateStatusBar()
        {
            // This page has no rows to count, so the statistics area is cleared.
            Context.SetStatisticsMessage(string.Empty);
        }

        /// <summary>
        /// Shows the settings row's values (the defaults of a new row when there is none).
        /// </summary>
        private void LoadSettings()
        {
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                // An empty table gives an unsaved new row, so its defaults are shown; nothing is
                // inserted here.
                SystemSettings systemSettings = dataContext.SystemSettings.FirstOrDefault() ?? new SystemSettings();
                loading = true;
                // Uses the stored value, or the application default when the column is null,
                // clamped to the editor's 0 to 99 range because NumericUpDown throws on a value
                // outside Minimum..Maximum: a stored 150 shows as 99.
                retriesEditor.Value = Math.Max(retriesEditor.Minimum, Math.Min(retriesEditor.Maximum, systemSettings.SchedulerRetries ?? Settings.Default.SchedulerConnectionRetries));
                // Same clamping for 1 to 999: a stored 0 shows as 1, and a stored 5000 shows as
                // 999.
                periodsToSyncEditor.Value = Math.Max(periodsToSyncEditor.Minimum, Math.Min(periodsToSyncEditor.Maximum, systemSettings.PeriodsToSync ?? Settings.Default.DefaultPeriodsToSync));
                // Passes the stored name through OutFileValueType so the combo receives the Name
                // of one of its own items.
                outFileFormatCombo.Value = OutFileValueType.FromName(systemSettings.LastOutFileFormat).Name;
                outFileDestinationEditor.Value = systemSettings.OutFileDestination;
                // A null column shows as unchecked.
                appendTimestampCheckEditor.Checked = systemSettings.AppendTimestampToOutFilename == true;
                loading = false;
            }
        }

        /// <summary>
        /// Writes the shown values to the settings row (made when there is none).
        /// </summary>
        private void SaveSettings()
        {
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                SystemSettings systemSettings = dataContext.SystemSettings.FirstOrDefault();
                // The row is created only when the table is empty, so later saves update it rather
                // than adding another.
                if (systemSettings == null)
                {
                    systemSettings = new SystemSettings();
                    dataContext.SystemSettings.InsertOnSubmit(systemSettings);
                }
                // The editors keep the default of zero decimal places, so these casts see whole
                // numbers.
                systemSettings.SchedulerRetries = (int)retriesEditor.Value;
                systemSettings.PeriodsToSync = (int)periodsToSyncEditor.Value;
                // With no selection, the None format's name is stored instead of null.
                systemSettings.LastOutFileFormat = (string)outFileFormatCombo.Value ?? OutFileValueType.None.Name;
                systemSettings.OutFileDestination = (string)outFileDestinationEditor.Value;
                systemSettings.AppendTimestampToOutFilename = appendTimestampCheckEditor.Checked;
                // All five columns are written on every save, whichever editor changed.
                dataContext.SubmitChanges();
            }
            Context.SetStatusMessage("Scheduler settings saved");
        }

        private void SettingChanged(object sender, EventArgs e)
        {
            // Skips the writes caused by LoadSettings itself.
            if (!loading) SaveSettings();
        }

        private void outFileDestinationEditor_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = Resources.OutFileExportDataDirectoryDialogDescription;
                // A null folder becomes an empty path, so the dialog opens at its own starting
                // point.
                dialog.SelectedPath = (string)outFileDestinationEditor.Value ?? string.Empty;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    outFileDestinationEditor.Value = dialog.SelectedPath;
                    // Saved here directly, because setting Value from code does not raise the
                    // Validated event that saves typed paths.
                    SaveSettings();
                }
            }
        }

        private void InitializeComponent()
        {
            this.retriesEditor = new NumericUpDown { Minimum = 0, Maximum = 99, Width = 60 };
            this.periodsToSyncEditor = new NumericUpDown { Minimum = 1, Maximum = 999, Width = 60 };
            this.outFileFormatCombo = new UltraComboEditor { DropDownStyle = DropDownStyle.DropDownList, Width = 120 };
            this.outFileDestinationEditor = new UltraTextEditor { Width = 360 };
            this.outFileDestinationEditor.ButtonsRight.Add(new EditorButton("Browse") { Text = "..." });
            this.appendTimestampCheckEditor = new UltraCheckEditor { Text = "Append a time stamp to the out file's name", AutoSize = true };

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8), AutoScroll = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(table, "Connection retries:", this.retriesEditor);
            AddRow(table, "Periods to sync:", this.periodsToSyncEditor);
            AddRow(table, "Out file format:", this.outFileFormatCombo);
            AddRow(table, "Out file folder:", this.outFileDestinationEditor);
            AddRow(table, string.Empty, this.appendTimestampCheckEditor);
            AddRow(table, string.Empty, new UltraLabel { Text = Resources.OutFileExportInstructions, AutoSize = true, MaximumSize = new System.Drawing.Size(360, 0) });

            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(558, 264);
            this.Controls.Add(table);
            this.Name = "ScheduleSettingsForm";
            this.Text = "Settings";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The table has two columns and fills cells in add order, so each call fills one row, with
        /// the label on the left and the control on the right; an empty label keeps the control in
        /// the right column.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            table.Controls.Add(new UltraLabel { Text = label, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(3, 6, 3, 3) });
            table.Controls.Add(control);
        }
    }
}
