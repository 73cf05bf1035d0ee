/*
 * Runs compaction and/or repair on the database through a SqlCeMaintenance object and shows
 * progress in a scrolling text log. The constructor rejects a null or non-maintainable object and
 * registers the form as its status sink. Load claims the main form's InScheduler flag, or closes
 * if another owner holds it, and FormClosing releases the flag only if this form claimed it. Run
 * confirms with the user, disables the inputs and starts threaded maintenance. The IStatus members
 * (AddStatusMsgLine, Cancellable, NonCancellable, Completed) report progress and restore the
 * controls, and Cancel requests cancellation, waits briefly, then closes.
 */
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Zenvatec.Forms
{
    public class DatabaseMaintenanceForm : TapWatchFormBase, IStatus
    {
        // window style for hiding the close button in the titlebar
        // "Hide close button" recommended by Microsoft
        // http://msdn.microsoft.com/en-us/library/yze6fka1.aspx
        //
        private const int WS_SYSMENU = 0x00080000;

        /// <summary>
        /// Module tag passed with every Utility.TraceInformation call in this form.
        /// </summary>
        readonly string debugModuleName = "SqlCeMaintenance";
        /// <summary>
        /// Set only after Load takes the InScheduler flag, so a form that closed because the
        /// scheduler was already active never clears a flag it does not own.
        /// </summary>
        bool schedulerGrabbed = false;
        readonly SqlCeMaintenance sqlCeMaintenance;

        UltraButton cancelButton;
        TextBox maintStatusTextBox;
        UltraButton maintainButton;
        UltraCheckEditor compactCheckEditor;
        UltraCheckEditor repairCheckEditor;
        IContainer components = null;


        /// <summary>
        /// Hides the close button in the titlebar.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Clears only the WS_SYSMENU bit and keeps every other style bit the base class
                // chose.
                cp.Style &= ~WS_SYSMENU;
                return cp;
            }
        }
        
        
        /// <summary>
        /// Creates the maintenance form for the given database maintenance object and
        /// registers the form as its status sink.
        /// </summary>
        public DatabaseMaintenanceForm(SqlCeMaintenance sqlCeMaintenance)
        {
            // The null check comes before any field is set, so a null argument leaves nothing
            // registered.
            if (null == sqlCeMaintenance)
            {
                Utility.TraceInformation("DatabaseMaintenanceForm() SqlCeMaintenance parameter is null.  Throwing ArgumentNullException.", debugModuleName);
                throw new ArgumentNullException("DatabaseMaintenanceForm() SqlCeMaintenance parameter is null.");
            }
            else
            {
                this.sqlCeMaintenance = sqlCeMaintenance;
                // StatusSink is assigned before the maintainability check, so if the next check
                // throws, the maintenance object still points at this never-initialised form.
                sqlCeMaintenance.StatusSink = this;
            }

            // A non-maintainable database throws a plain Exception, and InitializeComponent never
            // runs.
            if (!sqlCeMaintenance.IsMaintanable)
            {
                Utility.TraceInformation("DatabaseMaintenanceForm constructor failed. SqlCeMaintenance() reports that database is not maintainable.  Database is not SQL CE?", debugModuleName);
                throw new Exception("DatabaseMaintenanceForm constructor failed. SqlCeMaintenance() reports that database is not maintainable.  Database not SQL CE?");
            }

            this.InitializeComponent();
        }

        void cancelButton_Click(object sender, EventArgs e)
        {
            // Inputs and Cancel are disabled first so nothing can be clicked again while
            // cancellation is under way.
            this.GoToBusyState();   // Disable buttons and checkboxes.
            NonCancellable();       // Disable the Cancel button itself.

            AddStatusMsgLine(Properties.Resources.DbMaintCancelledByUser);
                
            sqlCeMaintenance.CancelMaintenaceOperation();

            // Pumps messages so the disabled controls and the cancel message paint before the wait
            // below.
            Application.DoEvents();

            // Give it a few seconds to finish current operation and display
            // any closing status messages.
            //  
            if (null != maintStatusTextBox.Text  && maintStatusTextBox.Text.Length > 0)
            {
                // Sleep blocks the UI thread for the full three seconds, so nothing repaints
                // during the wait.
                System.Threading.Thread.Sleep(3 * 1000);        // 3 Seconds.
            }

            this.Close();
        }

        void runButton_Click(object sender, EventArgs e)
        {
            // Second guard besides checkEditor_CheckedChanged, which normally keeps Run disabled
            // when both boxes are clear.
            if (false == compactCheckEditor.Checked && false == repairCheckEditor.Checked)
            {
                MessageBox.Show( Properties.Resources.OneCheckedMaintItemRequired,
                                 Properties.Resources.WarningCaption,
                                 MessageBoxButtons.OK,
                                 MessageBoxIcon.Stop);
                return;
            }


            DialogResult verify = MessageBox.Show(Properties.Resources.DbMaintTimeWarning,
                                                  Properties.Resources.WarningCaption,
                                                  MessageBoxButtons.OKCancel,
                                                  MessageBoxIcon.Warning);

            // Any answer other than OK aborts before the form changes state.
            if (verify != DialogResult.OK) return;

            GoToBusyState();

            AddStatusMsgLine(Properties.Resources.LineDelimiter);
            // The two Checked booleans fill the format string, e.g. True and False when only
            // compaction is chosen.
            AddStatusMsgLine(string.Format(Properties.Resources.DbMaintManualStart, compactCheckEditor.Checked, repairCheckEditor.Checked ));

            this.UseWaitCursor = true;

            Application.DoEvents();

            // The maintenance call takes the context and returns while work continues, so the
            // handler ends with the form still busy until Completed runs.
            using (TapWatchDataContext db = Context.GetCacheDataContext())
            { 
                // Start background maintenance.  Will assert events on StatusSink as maintenance takes place.
                // Completed() event will fire when done.
                //
                sqlCeMaintenance.MaintDbAndRestoreThreaded(compactCheckEditor.Checked, repairCheckEditor.Checked, db);
                db.Connection.Close();          // Want this closed so that maintenance will not be blocked.
            }
        }


        /// <summary>
        /// Run is enabled exactly when at least one box is checked; compaction starts checked, so
        /// Run starts enabled.
        /// </summary>
        void checkEditor_CheckedChanged(object sender, EventArgs e)
        {
            if (false == repairCheckEditor.Checked && false == compactCheckEditor.Checked)
            {
                this.maintainButton.Enabled = false;
            }
            else
            {
                this.maintainButton.Enabled = true;
            }
        }

        void DatabaseMaintenanceForm_Load(object sender, EventArgs e)
        {
            // If another owner holds the scheduler flag, the user is warned and the form closes
            // without touching the flag.
            if (Context.MainForm.InScheduler)
            {
                MessageBox.Show(  Properties.Resources.DbMaintSchedulerActive 
                                , Properties.Resources.WarningCaption
                                , MessageBoxButtons.OK
                                , MessageBoxIcon.Warning);
                this.Close();
            }
            else
            {
                Context.MainForm.InScheduler = true;
                schedulerGrabbed = true;
            }
        }


        void DatabaseMaintenanceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (schedulerGrabbed) Context.MainForm.InScheduler = false;
        }

        void DatabaseMaintenanceForm_Shown(object sender, EventArgs e)
        {
            // The size is read once, when the form is first shown, and logged as the first status
            // line.
            double prodDbSizeMB = sqlCeMaintenance.GetProductionDbSizeMB(2);

            AddStatusMsgLine(string.Format(Properties.Resources.DbMaintCurrentDbSize, prodDbSizeMB));
        }


        /// <summary>
        /// Restores Run and both check boxes; the Cancel button is managed separately by
        /// Cancellable and NonCancellable.
        /// </summary>
        void GoToReadyState()
        {
            this.maintainButton.Enabled = true;
            this.compactCheckEditor.Enabled = true;
            this.repairCheckEditor.Enabled = true;
        }


        void GoToBusyState()
        {
            this.maintainButton.Enabled = false;
            this.compactCheckEditor.Enabled = false;
            this.repairCheckEditor.Enabled = false;
        }

        
        // Called when background maintenance completes and so must have UI adjustments backing out
        // from the operation in progress.
        //
        public void Completed(bool success)
        {
            // Both success and failure restore the same ready state: normal cursor, enabled inputs
            // and Cancel, and a closing delimiter line.
            this.UseWaitCursor = false;

            GoToReadyState();
            Cancellable();

            AddStatusMsgLine(Properties.Resources.LineDelimiter);

            Application.DoEvents();
        }


        public void AddStatusMsgLine(string msg)
        {
            try
            {
                // Each message is formatted once and the same text goes to the text box, the trace
                // and the maintenance log, in that order.
                string formattedMsg = sqlCeMaintenance.FormatDbMaintLogMsg(msg);
                this.maintStatusTextBox.AppendText(formattedMsg);

                Application.DoEvents();     // Need this to see effect on status in log at high speed (main thread).

                Utility.TraceInformation(formattedMsg, debugModuleName);
                sqlCeMaintenance.AppendFormattedMsgToDbMaintLog(formattedMsg);
            }
            catch (Exception ex)
            {
                // Any exception is traced with the raw message and swallowed, so steps before the
                // failure stay done, e.g. text shown but not logged.
                Utility.TraceInformation("DatabaseMaintenaceForm.AddStatusMsgLine() Failed on msg: " + msg + " Exception: " + ex, debugModuleName);
            }
        }

        public void Cancellable()
        {
            this.cancelButton.Enabled = true;
            // Pumps messages so the enabled state paints at once.
            Application.DoEvents();
        }

        public void NonCancellable()
        {
            this.cancelButton.Enabled = false;
            // Pumps messages so the disabled state paints at once.
            Application.DoEvents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DatabaseMaintenanceForm));
            this.cancelButton = new UltraButton();
            this.maintStatusTextBox = new TextBox();
            this.maintainButton = new UltraButton();
            this.compactCheckEditor = new UltraCheckEditor();
            this.repairCheckEditor = new UltraCheckEditor();
            ((ISupportInitialize)(this.compactCheckEditor)).BeginInit();
            ((ISupportInitialize)(this.repairCheckEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.CausesValidation = false;
            this.cancelButton.Location = new Point(598, 329);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(100, 30);
            this.cancelButton.TabIndex = 1002;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // maintStatusTextBox
            // 
            this.maintStatusTextBox.Location = new Point(12, 12);
            this.maintStatusTextBox.Multiline = true;
            this.maintStatusTextBox.Name = "maintStatusTextBox";
            this.maintStatusTextBox.ScrollBars = ScrollBars.Both;
            this.maintStatusTextBox.Size = new Size(686, 311);
            this.maintStatusTextBox.TabIndex = 1012;
            // 
            // maintainButton
            // 
            this.maintainButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.maintainButton.CausesValidation = false;
            this.maintainButton.Location = new Point(492, 329);
            this.maintainButton.Name = "maintainButton";
            this.maintainButton.Size = new Size(100, 30);
            this.maintainButton.TabIndex = 1013;
            this.maintainButton.Text = "Run";
            this.maintainButton.Click += new EventHandler(this.runButton_Click);
            // 
            // compactCheckEditor
            // 
            this.compactCheckEditor.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.compactCheckEditor.Checked = true;
            this.compactCheckEditor.CheckState = CheckState.Checked;
            this.compactCheckEditor.Location = new Point(223, 334);
            this.compactCheckEditor.Name = "compactCheckEditor";
            this.compactCheckEditor.Size = new Size(120, 20);
            this.compactCheckEditor.TabIndex = 1014;
            this.compactCheckEditor.Text = "Compact Database";
            this.compactCheckEditor.CheckedChanged += new EventHandler(this.checkEditor_CheckedChanged);
            // 
            // repairCheckEditor
            // 
            this.repairCheckEditor.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.repairCheckEditor.Location = new Point(366, 334);
            this.repairCheckEditor.Name = "repairCheckEditor";
            this.repairCheckEditor.Size = new Size(108, 20);
            this.repairCheckEditor.TabIndex = 1015;
            this.repairCheckEditor.Text = "Repair Database";
            this.repairCheckEditor.CheckedChanged += new EventHandler(this.checkEditor_CheckedChanged);
            // 
            // DatabaseMaintenanceForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(710, 371);
            this.Controls.Add(this.repairCheckEditor);
            this.Controls.Add(this.compactCheckEditor);
            this.Controls.Add(this.maintainButton);
            this.Controls.Add(this.maintStatusTextBox);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "DatabaseMaintenanceForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Database Maintenance";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.DatabaseMaintenanceForm_FormClosing);
            this.Load += new EventHandler(this.DatabaseMaintenanceForm_Load);
            this.Shown += new EventHandler(this.DatabaseMaintenanceForm_Shown);
            ((ISupportInitialize)(this.compactCheckEditor)).EndInit();
            ((ISupportInitialize)(this.repairCheckEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
