/*
 * Provides a fixed-size dialog that collects a key request file, a full name, requester notes and
 * an expiry date and time, plus a routine that records an issued key as history. The request
 * editor's button opens a file picker. The chosen file is checked and deserialized, and its name
 * and notes are copied into the editors. CreateHistory copies an access key and its properties
 * into new history rows and commits them in one submit. It then reloads the history grid if that
 * form is the active one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Shared.Security;
using AccessKey = Zenvatec.TapWatch.Shared.Security.AccessKey;
using AccessKeyProperty = Zenvatec.TapWatch.Shared.Security.AccessKeyProperty;

namespace Zenvatec.Security {
    /// <summary>
    /// Base dialog for issuing a key. The editors and buttons are protected, and saveButton has no
    /// Click handler here, so saving is left to derived forms.
    /// </summary>
    public class CreateKeyBase : System.Windows.Forms.Form {

		private Infragistics.Win.Misc.UltraLabel ultraLabel1;
	    private Infragistics.Win.Misc.UltraLabel ultraLabel4;
	    private Infragistics.Win.Misc.UltraLabel ultraLabel2;
	    /// <summary>
	    /// Set as the form's AcceptButton in InitializeComponent, so pressing Enter raises its
	    /// Click for whatever handler a derived form attaches.
	    /// </summary>
	    protected Infragistics.Win.Misc.UltraButton saveButton;
	    /// <summary>
	    /// Read-only, so its text changes only through the file picker handler, which sets it to
	    /// the chosen path or clears it.
	    /// </summary>
	    protected Infragistics.Win.UltraWinEditors.UltraTextEditor requestFileEditor;
	    protected Infragistics.Win.UltraWinEditors.UltraTextEditor notesEditor;
	    protected Infragistics.Win.UltraWinEditors.UltraTextEditor fullNameEditor;
	    /// <summary>
	    /// Masked to take both a date and a time; the Load handler clears it, so its text stays
	    /// empty until the user types a value.
	    /// </summary>
	    protected Infragistics.Win.UltraWinEditors.UltraDateTimeEditor expiresEditor;
	    protected Infragistics.Win.Misc.UltraButton cancelButton;
	    protected Infragistics.Win.Misc.UltraLabel ultraLabel8;
	    private System.ComponentModel.IContainer components = null;

	    public CreateKeyBase() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Records a snapshot of accessKey and its properties as new history rows, using a
        /// short-lived data context. accessKey.SystemKey and accessKey.Role must not be null.
        /// </summary>
        public void CreateHistory(AccessKey accessKey) {
            using (TapWatchDataContext dc = Context.GetCacheDataContext()) {
                AccessKeyHistory history = new AccessKeyHistory();
                // A fresh ID on every call means each call adds a new history row rather than
                // changing an earlier one.
                history.ID = Guid.NewGuid();
				history.SystemKey = accessKey.SystemKey.ID;
                // Stamped in UTC, so the created time does not depend on the machine's time zone.
                history.Created = System.DateTime.UtcNow;
                history.CompanyName = accessKey.Company;
                history.Expires = accessKey.Expires;
                history.FullName = accessKey.FullName;
                history.AllowIpConnect = accessKey.AllowIpConnect;
                history.Notes = accessKey.Notes;
                // Only the role's code is stored, so the history row keeps a plain value rather
                // than a link to the role.
                history.Role = accessKey.Role.Code;
                history.IsTakeover = accessKey.IsTakeoverKey;

                // Each property row keeps only the property's ID and name. It is inserted along
                // with history because it is attached before InsertOnSubmit.
                foreach (AccessKeyProperty property in accessKey.Properties) {
                    AccessKeyPropertyHistory p = new AccessKeyPropertyHistory();
                    p.ID = Guid.NewGuid();
                    p.AccessKeyHistory = history;

                    p.PropertyID = property.ID;
                    p.PropertyName = property.Name;
                    history.AccessKeyPropertyHistories.Add(p);
                }

                dc.AccessKeyHistories.InsertOnSubmit(history);
                // Writes the history and its property rows in one transaction. A failure throws
                // before the grid refresh below runs.
                dc.SubmitChanges();
            }

            // Refreshes the grid only when the history form is active, after the context is
            // disposed, so it reads committed rows.
            if (Context.ActiveForm is Forms.AccessKeyHistoryForm) {
                ((Forms.AccessKeyHistoryForm)Context.ActiveForm).accessKeyHistoryGrid.SetDataSource();
            }
        }

        /// <summary>
        /// The button also carries DialogResult.Cancel and is the form's CancelButton, so Escape
        /// ends a modal showing the same way; Close here also ends a non-modal showing.
        /// </summary>
        private void cancelButton_Click(object sender, System.EventArgs e) {
            this.Close();
        }

        private void CreateKeyBase_Load(object sender, System.EventArgs e) {
            // Starts with the expiry editor empty instead of showing a default date.
            this.expiresEditor.Text = null;
        }

        /// <summary>
        /// Runs when the "..." button on the request file editor is clicked. FilterIndex is
        /// one-based, so 1 preselects the request-file filter, and RestoreDirectory puts the
        /// process's current directory back after the dialog closes.
        /// </summary>
        private void requestFileEditor_EditorButtonClick(object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e) {
	        OpenFileDialog getGateway = new OpenFileDialog();
	        getGateway.CheckFileExists = true;
            getGateway.Multiselect = false;
            getGateway.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
	        getGateway.Filter = "TapWatch3 Key Request Files (*.tw3req)|*.tw3req|All Files (*.*)|*.*";
	        getGateway.FilterIndex = 1;
	        getGateway.RestoreDirectory = true;
	        if (getGateway.ShowDialog() == DialogResult.OK) {
                // Deserializes only after the format check. An invalid file or a cancelled dialog
                // clears all three fields, so no path stays paired with another file's name or
                // notes.
                if (KeyRequest.IsValidSerializationData(getGateway.FileName)) {
                    KeyRequest request = KeyRequest.Deserialize(getGateway.FileName);
                    
                    this.requestFileEditor.Text = getGateway.FileName;
                    this.fullNameEditor.Text = request.Name;
                    this.notesEditor.Text = request.Notes;
                }
                else {
                    this.requestFileEditor.Text = string.Empty;
                    this.fullNameEditor.Text = string.Empty;
                    this.notesEditor.Text = string.Empty;

                    TopMostMessageBox.Show("The key request file specified is in an invalid format and could not be accessed.", "Invalid Format", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
	        else {
                this.requestFileEditor.Text = string.Empty;
                this.fullNameEditor.Text = string.Empty;
                this.notesEditor.Text = string.Empty;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places every control. The BeginInit/EndInit pairs and
        /// SuspendLayout/ResumeLayout hold off initialization and layout until all properties are
        /// set. Save and Cancel get tab indexes 200 and 201 so they follow every editor in tab
        /// order.
        /// </summary>
        private void InitializeComponent() {
	        Infragistics.Win.UltraWinEditors.EditorButton editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton();
	        this.requestFileEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
	        this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
	        this.notesEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
	        this.fullNameEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
	        this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
	        this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
	        this.expiresEditor = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
	        this.ultraLabel8 = new Infragistics.Win.Misc.UltraLabel();
	        this.cancelButton = new Infragistics.Win.Misc.UltraButton();
	        this.saveButton = new Infragistics.Win.Misc.UltraButton();
	        ((System.ComponentModel.ISupportInitialize)(this.requestFileEditor)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this.notesEditor)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).BeginInit();
	        this.SuspendLayout();
	        // 
	        // requestFileEditor
	        // 
	        this.requestFileEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
	        editorButton1.Text = "...";
	        this.requestFileEditor.ButtonsRight.Add(editorButton1);
	        this.requestFileEditor.Location = new System.Drawing.Point(120, 10);
	        this.requestFileEditor.Name = "requestFileEditor";
	        this.requestFileEditor.ReadOnly = true;
	        this.requestFileEditor.Size = new System.Drawing.Size(280, 21);
	        this.requestFileEditor.TabIndex = 1;
	        this.requestFileEditor.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this.requestFileEditor_EditorButtonClick);
	        // 
	        // ultraLabel1
	        // 
	        this.ultraLabel1.AutoSize = true;
	        this.ultraLabel1.Location = new System.Drawing.Point(10, 15);
	        this.ultraLabel1.Name = "ultraLabel1";
	        this.ultraLabel1.Size = new System.Drawing.Size(71, 14);
	        this.ultraLabel1.TabIndex = 0;
	        this.ultraLabel1.Text = "Request File:";
	        // 
	        // notesEditor
	        // 
	        this.notesEditor.AcceptsReturn = true;
	        this.notesEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
	        this.notesEditor.Location = new System.Drawing.Point(120, 60);
	        this.notesEditor.Multiline = true;
	        this.notesEditor.Name = "notesEditor";
	        this.notesEditor.Size = new System.Drawing.Size(280, 80);
	        this.notesEditor.TabIndex = 8;
	        // 
	        // fullNameEditor
	        // 
	        this.fullNameEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
	        this.fullNameEditor.Location = new System.Drawing.Point(120, 35);
	        this.fullNameEditor.Name = "fullNameEditor";
	        this.fullNameEditor.Size = new System.Drawing.Size(280, 21);
	        this.fullNameEditor.TabIndex = 4;
	        // 
	        // ultraLabel4
	        // 
	        this.ultraLabel4.AutoSize = true;
	        this.ultraLabel4.Location = new System.Drawing.Point(10, 65);
	        this.ultraLabel4.Name = "ultraLabel4";
	        this.ultraLabel4.Size = new System.Drawing.Size(92, 14);
	        this.ultraLabel4.TabIndex = 7;
	        this.ultraLabel4.Text = "Requester Notes:";
	        // 
	        // ultraLabel2
	        // 
	        this.ultraLabel2.AutoSize = true;
	        this.ultraLabel2.Location = new System.Drawing.Point(10, 40);
	        this.ultraLabel2.Name = "ultraLabel2";
	        this.ultraLabel2.Size = new System.Drawing.Size(59, 14);
	        this.ultraLabel2.TabIndex = 3;
	        this.ultraLabel2.Text = "Full Name:";
	        // 
	        // expiresEditor
	        // 
	        this.expiresEditor.Location = new System.Drawing.Point(120, 145);
	        this.expiresEditor.MaskInput = "{date} {time}";
	        this.expiresEditor.Name = "expiresEditor";
	        this.expiresEditor.Size = new System.Drawing.Size(145, 21);
	        this.expiresEditor.TabIndex = 10;
	        // 
	        // ultraLabel8
	        // 
	        this.ultraLabel8.AutoSize = true;
	        this.ultraLabel8.Location = new System.Drawing.Point(10, 150);
	        this.ultraLabel8.Name = "ultraLabel8";
	        this.ultraLabel8.Size = new System.Drawing.Size(100, 14);
	        this.ultraLabel8.TabIndex = 9;
	        this.ultraLabel8.Text = "Date/Time Expires:";
	        // 
	        // cancelButton
	        // 
	        this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
	        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
	        this.cancelButton.Location = new System.Drawing.Point(315, 180);
	        this.cancelButton.Name = "cancelButton";
	        this.cancelButton.Size = new System.Drawing.Size(85, 25);
	        this.cancelButton.TabIndex = 201;
	        this.cancelButton.Text = "Cancel";
	        this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
	        // 
	        // saveButton
	        // 
	        this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
	        this.saveButton.Location = new System.Drawing.Point(225, 180);
	        this.saveButton.Name = "saveButton";
	        this.saveButton.Size = new System.Drawing.Size(85, 25);
	        this.saveButton.TabIndex = 200;
	        this.saveButton.Text = "Save...";
	        // 
	        // CreateKeyBase
	        // 
	        this.AcceptButton = this.saveButton;
	        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	        this.CancelButton = this.cancelButton;
	        this.ClientSize = new System.Drawing.Size(414, 214);
	        this.Controls.Add(this.cancelButton);
	        this.Controls.Add(this.saveButton);
	        this.Controls.Add(this.expiresEditor);
	        this.Controls.Add(this.ultraLabel8);
	        this.Controls.Add(this.notesEditor);
	        this.Controls.Add(this.fullNameEditor);
	        this.Controls.Add(this.ultraLabel4);
	        this.Controls.Add(this.ultraLabel2);
	        this.Controls.Add(this.requestFileEditor);
	        this.Controls.Add(this.ultraLabel1);
	        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
	        this.MaximizeBox = false;
	        this.MinimizeBox = false;
	        this.Name = "CreateKeyBase";
	        this.ShowInTaskbar = false;
	        this.Load += new System.EventHandler(this.CreateKeyBase_Load);
	        ((System.ComponentModel.ISupportInitialize)(this.requestFileEditor)).EndInit();
	        ((System.ComponentModel.ISupportInitialize)(this.notesEditor)).EndInit();
	        ((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).EndInit();
	        ((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).EndInit();
	        this.ResumeLayout(false);
	        this.PerformLayout();
        }
    }
}
