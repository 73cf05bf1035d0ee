/*
 * Collects a requester's name and notes in a fixed-size dialog and, on Save, writes them with this
 * machine's system key to a file the user picks. Save is enabled only while the name holds
 * non-blank text; ValidateForm checks this once after the controls are built and again on each
 * name change. A successful save closes the form with DialogResult OK, while the cancel button or
 * Escape returns Cancel.
 */
using System;
using System.Windows.Forms;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Security {
    /// <summary>
    /// Writes a key request file (.tw3req): the requester's name and notes with this installation's
    /// system key, for an administrator to make a key from.
    /// </summary>
    public class RequestKey : Form
    {
        private UltraLabel nameLabel;
        private UltraTextEditor nameEditor;
        private UltraLabel notesLabel;
        private UltraTextEditor notesEditor;
        private UltraButton saveButton;
        private UltraButton cancelButton;
        private System.ComponentModel.IContainer components = null;

        public RequestKey() {
            this.InitializeComponent();
            // Must follow InitializeComponent, which creates the editor and button it reads; on a
            // fresh form it leaves Save disabled.
            this.ValidateForm();
        }

        /// <summary>Writes the request to the file.</summary>
        public void SaveRequest(string fileName) {
            KeyRequest request = new KeyRequest();
            request.Name = this.nameEditor.Text;
            request.Notes = this.notesEditor.Text;
            request.SystemKey = SystemKey.GetSystemKey();
            request.Serialize(fileName);
        }

        private void saveButton_Click(object sender, EventArgs e) {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // A name X suggests "Key Request for X"; FilterIndex is one-based, so 1 preselects the
            // .tw3req filter.
            dialog.FileName = string.Format("Key Request for {0}", this.nameEditor.Text);
            dialog.Filter = "TapWatch3 Key Request Files (*.tw3req)|*.tw3req|All Files (*.*)|*.*";
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            // Only when a file is chosen does the form save and close; otherwise it stays open for
            // another try.
            if (dialog.ShowDialog() == DialogResult.OK) {
                this.SaveRequest(dialog.FileName);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void nameEditor_ValueChanged(object sender, EventArgs e) {
            this.ValidateForm();
        }

        private void ValidateForm() {
            // Trimming first means a name of only spaces still counts as empty and keeps Save
            // disabled.
            this.saveButton.Enabled = this.nameEditor.Text.Trim().Length > 0;
        }

        #region Windows Forms Code
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.nameLabel = new Infragistics.Win.Misc.UltraLabel();
            this.nameEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.notesLabel = new Infragistics.Win.Misc.UltraLabel();
            this.notesEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.saveButton = new Infragistics.Win.Misc.UltraButton();
            this.cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(10, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(59, 14);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "Full Name:";
            // 
            // nameEditor
            // 
            this.nameEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.nameEditor.Location = new System.Drawing.Point(120, 10);
            this.nameEditor.Name = "nameEditor";
            this.nameEditor.Size = new System.Drawing.Size(280, 21);
            this.nameEditor.TabIndex = 1;
            this.nameEditor.ValueChanged += new System.EventHandler(this.nameEditor_ValueChanged);
            // 
            // notesLabel
            // 
            this.notesLabel.AutoSize = true;
            this.notesLabel.Location = new System.Drawing.Point(10, 40);
            this.notesLabel.Name = "notesLabel";
            this.notesLabel.Size = new System.Drawing.Size(38, 14);
            this.notesLabel.TabIndex = 2;
            this.notesLabel.Text = "Notes:";
            // 
            // notesEditor
            // 
            this.notesEditor.AcceptsReturn = true;
            this.notesEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.notesEditor.Location = new System.Drawing.Point(120, 35);
            this.notesEditor.Multiline = true;
            this.notesEditor.Name = "notesEditor";
            this.notesEditor.Size = new System.Drawing.Size(280, 100);
            this.notesEditor.TabIndex = 3;
            // 
            // saveButton
            // 
            this.saveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.saveButton.Location = new System.Drawing.Point(225, 145);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(85, 25);
            this.saveButton.TabIndex = 200;
            this.saveButton.Text = "Save...";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(315, 145);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(85, 25);
            this.cancelButton.TabIndex = 201;
            this.cancelButton.Text = "Cancel";
            // 
            // RequestKey
            // 
            this.AcceptButton = this.saveButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(414, 179);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameEditor);
            this.Controls.Add(this.notesLabel);
            this.Controls.Add(this.notesEditor);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RequestKey";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Request a Key";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
