/*
 * Lets the user pick a key file, checks it and previews it in read-only fields, then imports it.
 * The file is chosen only through the editor's "..." button, and each field change calls
 * ValidateForm, so the Import button is enabled only while IsFormDataValid passes. The
 * ImportNetworkOnly flag, set once in the constructor, changes what the dialog does at three
 * points: what the preview fills in, whether role, takeover, system-key and expiry checks run, and
 * whether a full name is required. Import passes the chosen path to SecurityClient and refreshes
 * the active AccessKeyForm before closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Zenvatec.Forms;
using Zenvatec.Properties;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Security {
    public class ImportKey : Form
    {
        /// <summary>
        /// When true, only the network is previewed, the role, takeover, system-key and expiry
        /// checks are skipped, and no full name is needed to enable Import.
        /// </summary>
        private bool ImportNetworkOnly;

        private UltraTextEditor keyRequestFileEditor;
        private UltraLabel keyRequestFileLabel;
        private UltraButton cancelButton;
        private UltraButton importKeyButton;
        private UltraLabel fullNameLabel;
        private UltraLabel networkLabel;
        private UltraLabel roleLabel;
        private UltraTextEditor fullNameEditor;
        private UltraTextEditor networkEditor;
        private UltraTextEditor roleEditor;
        private UltraTextEditor expiresEditor;
        private UltraLabel expiresLabel;
        private UltraTextEditor propertiesEditor;
        private UltraLabel propertiesLabel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent wires the event handlers, so the flag is set before any of them can
        /// run.
        /// </summary>
        public ImportKey(bool importNetworkOnly) {
            this.ImportNetworkOnly = importNetworkOnly;
            this.InitializeComponent();
        }

        private void expiresEditor_ValueChanged(object sender, EventArgs e) {
            this.ValidateForm();
        }

        private void fullNameEditor_ValueChanged(object sender, EventArgs e) {
            this.ValidateForm();
        }

        /// <summary>
        /// The path starts empty, so this normally leaves Import disabled until a file is picked.
        /// </summary>
        private void ImportKey_Load(object sender, EventArgs e) {
            this.ValidateForm();
        }

        private void importKeyButton_Click(object sender, EventArgs e) {
            // The path stays null if nothing was picked; Import is normally disabled in that case
            // anyway.
            string keyRequestFilePath = null;
            if (this.keyRequestFileEditor.Value != null)
                keyRequestFilePath = (string)this.keyRequestFileEditor.Value;
            SecurityClient.ImportAccessKey(keyRequestFilePath, this.ImportNetworkOnly);
            // Refreshes the toolbar and grid of an open AccessKeyForm so the new key appears
            // without reopening it.
            if (Context.ActiveForm is AccessKeyForm) {
                AccessKeyForm af = (AccessKeyForm)Context.ActiveForm;
                af.InitializeToolbar();
                af.accessKeyGrid.SetDataSource();
            }
            // The button's DialogResult is OK, so a caller's ShowDialog receives OK.
            this.Close();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: a path is set, the file parses as a
        /// key, and a full name is present unless in network-only mode.
        /// </summary>
        private Boolean IsFormDataValid() {
            if (this.keyRequestFileEditor.Value == null) {
                return false;
            }
            else if (!AccessKey.IsValidSerializationData((String)this.keyRequestFileEditor.Value)) {
                return false;
            }
            else if (!this.ImportNetworkOnly && this.fullNameEditor.Value == null) {
                return false;
            }
            return true;
        }

        private void keyRequestFileEditor_EditorButtonClick(object sender, EditorButtonEventArgs e) {
            OpenFileDialog selectFileDialog = new OpenFileDialog();
            selectFileDialog.CheckFileExists = true;
            selectFileDialog.Multiselect = false;
            selectFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            selectFileDialog.Filter = "TapWatch3 Key Files (*.tw3key)|*.tw3key|All Files (*.*)|*.*";
            selectFileDialog.FilterIndex = 1;
            selectFileDialog.RestoreDirectory = true;

            // Cancelling the dialog clears every field, which disables Import again.
            if (selectFileDialog.ShowDialog() == DialogResult.OK) {
                if (AccessKey.IsValidSerializationData(selectFileDialog.FileName)) {
                    AccessKey accessKey = AccessKey.Deserialize(selectFileDialog.FileName);
                    // Network-only mode previews only the path and the key's Company value and
                    // skips every other check.
                    if (this.ImportNetworkOnly) {
                        this.keyRequestFileEditor.Text = selectFileDialog.FileName;
                        this.networkEditor.Text = accessKey.Company;
                    }
                    else {
                        // A key is rejected only if its role ranks below EvvimexAdministrator and
                        // it is a takeover key, was made for another system key ID, or has
                        // expired. A key at or above that role is always shown. Expiry compares in
                        // UTC and an equal time counts as expired: a key expiring at 10:00 UTC is
                        // rejected at exactly 10:00 UTC.
                        if (!(accessKey.Role < Role.EvvimexAdministrator &&
                            (accessKey.IsTakeoverKey ||
                            !accessKey.SystemKey.ID.Equals(SecurityClient.SystemKeyId) ||
                            (accessKey.Expires != null && accessKey.Expires.Value <= DateTime.UtcNow)))) {
                            this.keyRequestFileEditor.Text = selectFileDialog.FileName;
                            this.fullNameEditor.Text = accessKey.FullName;
                            this.networkEditor.Text = accessKey.Company;
                            this.roleEditor.Text = accessKey.Role.Name;
                            // The expiry and property fields are cleared first so a key with no
                            // expiry or no properties does not keep values from the last file.
                            this.expiresEditor.Text = String.Empty;
                            this.propertiesEditor.Text = String.Empty;
                            if (accessKey.Expires != null)
                                this.expiresEditor.Text = accessKey.Expires.Value.ToLocalTime().ToString(Resources.StandardDateTimeFormat);
                            // Each property name goes on its own line of the multiline editor.
                            foreach (AccessKeyProperty property in accessKey.Properties)
                                this.propertiesEditor.Text += property.Name + Environment.NewLine;
                        }
                        else {
                            // The path is still shown but the other fields are blanked, and each
                            // check is repeated so every reason that applies gets its own message.
                            this.keyRequestFileEditor.Text = selectFileDialog.FileName;
                            this.fullNameEditor.Text = String.Empty;
                            this.networkEditor.Text = String.Empty;
                            this.roleEditor.Text = String.Empty;
                            this.expiresEditor.Text = String.Empty;
                            this.propertiesEditor.Text = String.Empty;
                            if (accessKey.IsTakeoverKey)
                                TopMostMessageBox.Show("The key file specified is a takeover key and cannot be imported.", "Invalid Key", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            if (accessKey.SystemKey != SystemKey.GetSystemKey())
                                TopMostMessageBox.Show("The key file specified was not intended for the current installation of TapWatch.", "Invalid Key", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            if (accessKey.Expires != null && accessKey.Expires.Value <= DateTime.UtcNow)
                                TopMostMessageBox.Show("The key file specified has expired and cannot be imported.", "Invalid Key", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                else {
                    // The path is kept so the user sees which file failed to parse.
                    this.keyRequestFileEditor.Text = selectFileDialog.FileName;
                    this.fullNameEditor.Text = String.Empty;
                    this.networkEditor.Text = String.Empty;
                    this.roleEditor.Text = String.Empty;
                    this.expiresEditor.Text = String.Empty;
                    this.propertiesEditor.Text = String.Empty;
                    TopMostMessageBox.Show("The key file specified is in an invalid format and could not be accessed.", "Invalid Format", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else {
                this.keyRequestFileEditor.Text = String.Empty;
                this.fullNameEditor.Text = String.Empty;
                this.networkEditor.Text = String.Empty;
                this.roleEditor.Text = String.Empty;
                this.expiresEditor.Text = String.Empty;
                this.propertiesEditor.Text = String.Empty;
            }
        }

        private void keyRequestFileEditor_ValueChanged(object sender, EventArgs e) {
            this.ValidateForm();
        }

        private void networkEditor_ValueChanged(object sender, EventArgs e) {
            this.ValidateForm();
        }

        private void openButton_Click(object sender, EventArgs e) {
        }

        private void propertiesEditor_ValueChanged(object sender, EventArgs e) {
            this.ValidateForm();
        }

        private void roleEditor_ValueChanged(object sender, EventArgs e) {
            this.ValidateForm();
        }

        /// <summary>
        /// Called from Load and from every ValueChanged handler so the Import button always matches
        /// the current field values.
        /// </summary>
        private void ValidateForm() {
            this.importKeyButton.Enabled = this.IsFormDataValid();
        }

        private void cancelButton_Click(object sender, EventArgs e) {
            this.Close();
        }

        #region Windows Forms Code

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// All editors are read-only, so their values come only from the file dialog handler. Enter
        /// maps to Import and Esc to Cancel.
        /// </summary>
        private void InitializeComponent() {
            Infragistics.Win.UltraWinEditors.EditorButton buttonImportKeyEdit = new Infragistics.Win.UltraWinEditors.EditorButton();
            this.keyRequestFileEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.keyRequestFileLabel = new Infragistics.Win.Misc.UltraLabel();
            this.cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.importKeyButton = new Infragistics.Win.Misc.UltraButton();
            this.fullNameEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.fullNameLabel = new Infragistics.Win.Misc.UltraLabel();
            this.networkEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.networkLabel = new Infragistics.Win.Misc.UltraLabel();
            this.roleEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.roleLabel = new Infragistics.Win.Misc.UltraLabel();
            this.expiresEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.expiresLabel = new Infragistics.Win.Misc.UltraLabel();
            this.propertiesEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.propertiesLabel = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.keyRequestFileEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.roleEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.propertiesEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // keyRequestFileEditor
            // 
            this.keyRequestFileEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            buttonImportKeyEdit.Text = "...";
            this.keyRequestFileEditor.ButtonsRight.Add(buttonImportKeyEdit);
            this.keyRequestFileEditor.Location = new System.Drawing.Point(120, 10);
            this.keyRequestFileEditor.Name = "keyRequestFileEditor";
            this.keyRequestFileEditor.ReadOnly = true;
            this.keyRequestFileEditor.Size = new System.Drawing.Size(310, 21);
            this.keyRequestFileEditor.TabIndex = 1;
            this.keyRequestFileEditor.ValueChanged += new System.EventHandler(this.keyRequestFileEditor_ValueChanged);
            this.keyRequestFileEditor.EditorButtonClick += new EditorButtonEventHandler(this.keyRequestFileEditor_EditorButtonClick);
            // 
            // keyRequestFileLabel
            // 
            this.keyRequestFileLabel.AutoSize = true;
            this.keyRequestFileLabel.Location = new System.Drawing.Point(10, 15);
            this.keyRequestFileLabel.Name = "keyRequestFileLabel";
            this.keyRequestFileLabel.Size = new System.Drawing.Size(48, 14);
            this.keyRequestFileLabel.TabIndex = 0;
            this.keyRequestFileLabel.Text = "Key File:";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(335, 255);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(95, 25);
            this.cancelButton.TabIndex = 201;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // importKeyButton
            // 
            this.importKeyButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.importKeyButton.DialogResult = DialogResult.OK;
            this.importKeyButton.Location = new System.Drawing.Point(235, 255);
            this.importKeyButton.Name = "importKeyButton";
            this.importKeyButton.Size = new System.Drawing.Size(95, 25);
            this.importKeyButton.TabIndex = 200;
            this.importKeyButton.Text = "Import";
            this.importKeyButton.Click += new System.EventHandler(this.importKeyButton_Click);
            // 
            // fullNameEditor
            // 
            this.fullNameEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fullNameEditor.Location = new System.Drawing.Point(120, 50);
            this.fullNameEditor.Name = "fullNameEditor";
            this.fullNameEditor.ReadOnly = true;
            this.fullNameEditor.Size = new System.Drawing.Size(310, 21);
            this.fullNameEditor.TabIndex = 4;
            this.fullNameEditor.ValueChanged += new System.EventHandler(this.fullNameEditor_ValueChanged);
            // 
            // fullNameLabel
            // 
            this.fullNameLabel.AutoSize = true;
            this.fullNameLabel.Location = new System.Drawing.Point(10, 55);
            this.fullNameLabel.Name = "fullNameLabel";
            this.fullNameLabel.Size = new System.Drawing.Size(59, 14);
            this.fullNameLabel.TabIndex = 3;
            this.fullNameLabel.Text = "Full Name:";
            // 
            // networkEditor
            // 
            this.networkEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.networkEditor.Location = new System.Drawing.Point(120, 104);
            this.networkEditor.Name = "networkEditor";
            this.networkEditor.ReadOnly = true;
            this.networkEditor.Size = new System.Drawing.Size(310, 21);
            this.networkEditor.TabIndex = 8;
            this.networkEditor.ValueChanged += new System.EventHandler(this.networkEditor_ValueChanged);
            // 
            // networkLabel
            // 
            this.networkLabel.AutoSize = true;
            this.networkLabel.Location = new System.Drawing.Point(10, 109);
            this.networkLabel.Name = "networkLabel";
            this.networkLabel.Size = new System.Drawing.Size(49, 14);
            this.networkLabel.TabIndex = 7;
            this.networkLabel.Text = "Network:";
            // 
            // roleEditor
            // 
            this.roleEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.roleEditor.Location = new System.Drawing.Point(120, 77);
            this.roleEditor.Name = "roleEditor";
            this.roleEditor.ReadOnly = true;
            this.roleEditor.Size = new System.Drawing.Size(310, 21);
            this.roleEditor.TabIndex = 6;
            this.roleEditor.ValueChanged += new System.EventHandler(this.roleEditor_ValueChanged);
            // 
            // roleLabel
            // 
            this.roleLabel.AutoSize = true;
            this.roleLabel.Location = new System.Drawing.Point(10, 82);
            this.roleLabel.Name = "roleLabel";
            this.roleLabel.Size = new System.Drawing.Size(31, 14);
            this.roleLabel.TabIndex = 5;
            this.roleLabel.Text = "Role:";
            // 
            // expiresEditor
            // 
            this.expiresEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.expiresEditor.Location = new System.Drawing.Point(120, 131);
            this.expiresEditor.Name = "expiresEditor";
            this.expiresEditor.ReadOnly = true;
            this.expiresEditor.Size = new System.Drawing.Size(310, 21);
            this.expiresEditor.TabIndex = 10;
            this.expiresEditor.ValueChanged += new System.EventHandler(this.expiresEditor_ValueChanged);
            // 
            // expiresLabel
            // 
            this.expiresLabel.AutoSize = true;
            this.expiresLabel.Location = new System.Drawing.Point(10, 136);
            this.expiresLabel.Name = "expiresLabel";
            this.expiresLabel.Size = new System.Drawing.Size(45, 14);
            this.expiresLabel.TabIndex = 9;
            this.expiresLabel.Text = "Expires:";
            // 
            // propertiesEditor
            // 
            this.propertiesEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.propertiesEditor.Location = new System.Drawing.Point(120, 158);
            this.propertiesEditor.Multiline = true;
            this.propertiesEditor.Name = "propertiesEditor";
            this.propertiesEditor.ReadOnly = true;
            this.propertiesEditor.Scrollbars = ScrollBars.Vertical;
            this.propertiesEditor.Size = new System.Drawing.Size(310, 89);
            this.propertiesEditor.TabIndex = 12;
            this.propertiesEditor.ValueChanged += new System.EventHandler(this.propertiesEditor_ValueChanged);
            // 
            // propertiesLabel
            // 
            this.propertiesLabel.AutoSize = true;
            this.propertiesLabel.Location = new System.Drawing.Point(10, 163);
            this.propertiesLabel.Name = "propertiesLabel";
            this.propertiesLabel.Size = new System.Drawing.Size(59, 14);
            this.propertiesLabel.TabIndex = 11;
            this.propertiesLabel.Text = "Properties:";
            // 
            // ImportKey
            // 
            this.AcceptButton = this.importKeyButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(444, 289);
            this.Controls.Add(this.propertiesEditor);
            this.Controls.Add(this.propertiesLabel);
            this.Controls.Add(this.expiresEditor);
            this.Controls.Add(this.expiresLabel);
            this.Controls.Add(this.roleEditor);
            this.Controls.Add(this.roleLabel);
            this.Controls.Add(this.networkEditor);
            this.Controls.Add(this.networkLabel);
            this.Controls.Add(this.fullNameEditor);
            this.Controls.Add(this.fullNameLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.importKeyButton);
            this.Controls.Add(this.keyRequestFileEditor);
            this.Controls.Add(this.keyRequestFileLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportKey";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Import a Key";
            this.Load += new System.EventHandler(this.ImportKey_Load);
            ((System.ComponentModel.ISupportInitialize)(this.keyRequestFileEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.roleEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.propertiesEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
