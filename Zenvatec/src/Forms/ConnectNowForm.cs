/*
 * Gathers a connection method and an optional takeover key file before connecting to a data
 * logger. The caller may set BlankDataLogger before showing the dialog, and OnLoad sets the
 * takeover label's visibility from it. The "..." button on the read-only key editor opens a file
 * picker, and its file goes through LoadTakeoverKey. That method stores the key in TakeoverKey and
 * shows its path only when every check passes. Connect returns OK and Cancel returns Cancel;
 * afterwards the caller reads ConnectionMethod and TakeoverKey.
 */
using System;
using System.Windows.Forms;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

using Zenvatec.Combos;
using Zenvatec.Security;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Forms
{
    /// <summary>
    /// Asks how to reach a data logger whose property is not in the list (or, with
    /// BlankDataLogger, the data logger to blank), and optionally a takeover key for it.
    /// </summary>
    public class ConnectNowForm : Form
    {
        public UltraLabel instructionsLabel;
        public UltraTextEditor takeoverEditor;
        private UltraLabel connectionMethodLabel;
        private UltraLabel takeoverLabel;
        private RdlConnectionMethodCombo connectionMethodCombo;
        private UltraButton connectButton;
        private UltraButton cancelButton;
        private System.ComponentModel.IContainer components = null;

        public ConnectNowForm()
        {
            this.InitializeComponent();
        }

        /// <summary>Set when the data logger is to be blanked instead of synced.</summary>
        public bool BlankDataLogger { get; set; }

        /// <summary>The connection method chosen (an item of RdlConnectionMethodCombo).</summary>
        public string ConnectionMethod
        {
            // This is a cast, so a null Value comes back as null and a Value that is not a string
            // throws InvalidCastException.
            get { return (string)this.connectionMethodCombo.Value; }
        }

        /// <summary>The takeover key chosen, which names the one property that may be synced.</summary>
        public AccessKey TakeoverKey { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            // A takeover key has no use when a data logger is blanked.
            this.takeoverLabel.Visible = !this.BlankDataLogger;
            // The visibility is set before base.OnLoad, which raises Load, so Load handlers see
            // the final state.
            base.OnLoad(e);
        }

        private void takeoverEditor_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.CheckFileExists = true;
            // The picker starts in the user's documents folder.
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dialog.Filter = "TapWatch3 Key Files (*.tw3key)|*.tw3key|All Files (*.*)|*.*";
            // Only an OK result loads the file; cancelling the picker keeps the key that was
            // already chosen.
            if (dialog.ShowDialog() == DialogResult.OK) this.LoadTakeoverKey(dialog.FileName);
        }

        /// <summary>
        /// Takes the key file when it holds an unexpired takeover key for this installation; else
        /// says why not and clears the choice.
        /// </summary>
        public void LoadTakeoverKey(string fileName)
        {
            // Both are cleared first, so every failing path below leaves no key chosen and an
            // empty editor.
            this.TakeoverKey = null;
            this.takeoverEditor.Text = string.Empty;
            // The format is checked before Deserialize, so a malformed file gets a message instead
            // of reaching Deserialize.
            if (!AccessKey.IsValidSerializationData(fileName))
            {
                TopMostMessageBox.Show("The key file specified is in an invalid format and could not be accessed.", "Invalid Format", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            AccessKey key = AccessKey.Deserialize(fileName);
            // The checks run in order and the first failure shows its message. A key must be a
            // takeover key naming at least one property, carry this installation's system key, and
            // have either no expiry or one later than now in UTC. Because the test is <=, a key
            // expiring at exactly the current instant is rejected.
            if (!key.IsTakeoverKey || key.Properties.Count == 0)
                TopMostMessageBox.Show("The key file specified is not a takeover key.", "Invalid Key", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (key.SystemKey != SystemKey.GetSystemKey())
                TopMostMessageBox.Show("The key file specified was not intended for the current installation of TapWatch.", "Invalid Key", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (key.Expires != null && key.Expires.Value <= DateTime.UtcNow)
                TopMostMessageBox.Show("The key file specified has expired and cannot be used.", "Invalid Key", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                this.TakeoverKey = key;
                this.takeoverEditor.Text = fileName;
            }
        }

        #region Windows Forms Code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinEditors.EditorButton takeoverButton = new Infragistics.Win.UltraWinEditors.EditorButton();
            this.instructionsLabel = new Infragistics.Win.Misc.UltraLabel();
            this.connectionMethodLabel = new Infragistics.Win.Misc.UltraLabel();
            this.connectionMethodCombo = new Zenvatec.Combos.RdlConnectionMethodCombo();
            this.takeoverLabel = new Infragistics.Win.Misc.UltraLabel();
            this.takeoverEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.connectButton = new Infragistics.Win.Misc.UltraButton();
            this.cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.SuspendLayout();
            // 
            // instructionsLabel
            // 
            this.instructionsLabel.Location = new System.Drawing.Point(10, 10);
            this.instructionsLabel.Name = "instructionsLabel";
            this.instructionsLabel.Size = new System.Drawing.Size(390, 40);
            this.instructionsLabel.TabIndex = 0;
            this.instructionsLabel.Text = "Connect to the data logger and sync the property that it holds.";
            // 
            // connectionMethodLabel
            // 
            this.connectionMethodLabel.AutoSize = true;
            this.connectionMethodLabel.Location = new System.Drawing.Point(10, 60);
            this.connectionMethodLabel.Name = "connectionMethodLabel";
            this.connectionMethodLabel.Size = new System.Drawing.Size(100, 14);
            this.connectionMethodLabel.TabIndex = 1;
            this.connectionMethodLabel.Text = "Connection Method:";
            // 
            // connectionMethodCombo
            // 
            this.connectionMethodCombo.Location = new System.Drawing.Point(120, 55);
            this.connectionMethodCombo.Name = "connectionMethodCombo";
            this.connectionMethodCombo.Size = new System.Drawing.Size(280, 21);
            this.connectionMethodCombo.TabIndex = 2;
            // 
            // takeoverLabel
            // 
            this.takeoverLabel.AutoSize = true;
            this.takeoverLabel.Location = new System.Drawing.Point(10, 90);
            this.takeoverLabel.Name = "takeoverLabel";
            this.takeoverLabel.Size = new System.Drawing.Size(100, 14);
            this.takeoverLabel.TabIndex = 3;
            this.takeoverLabel.Text = "Takeover Key:";
            // 
            // takeoverEditor
            // 
            takeoverButton.Text = "...";
            this.takeoverEditor.ButtonsRight.Add(takeoverButton);
            this.takeoverEditor.Location = new System.Drawing.Point(120, 85);
            this.takeoverEditor.Name = "takeoverEditor";
            this.takeoverEditor.ReadOnly = true;
            this.takeoverEditor.Size = new System.Drawing.Size(280, 21);
            this.takeoverEditor.TabIndex = 4;
            this.takeoverEditor.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this.takeoverEditor_EditorButtonClick);
            // 
            // connectButton
            // 
            this.connectButton.DialogResult = DialogResult.OK;
            this.connectButton.Location = new System.Drawing.Point(225, 120);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new System.Drawing.Size(85, 25);
            this.connectButton.TabIndex = 200;
            this.connectButton.Text = "Connect";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(315, 120);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(85, 25);
            this.cancelButton.TabIndex = 201;
            this.cancelButton.Text = "Cancel";
            // 
            // ConnectNowForm
            // 
            this.AcceptButton = this.connectButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(414, 155);
            this.Controls.Add(this.instructionsLabel);
            this.Controls.Add(this.connectionMethodLabel);
            this.Controls.Add(this.connectionMethodCombo);
            this.Controls.Add(this.takeoverLabel);
            this.Controls.Add(this.takeoverEditor);
            this.Controls.Add(this.connectButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectNowForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Connect to a Property Not in the List";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
