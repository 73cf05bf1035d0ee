/*
 * Offers a choice between requesting a key and importing one. Import opens ImportKey in full mode;
 * any result other than Cancel becomes this dialog's own result, which closes it. Request opens
 * RequestKey and leaves this dialog open. With KeyPreview on, the form sees keys before its
 * buttons, so Ctrl+Alt+Shift+G opens GenerateFirstGlobalAdminKey and restarts the program when
 * UseBackDoor is set.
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
    public class RequestAndImportKey : Form
    {
        /// <summary>
        /// Gates the Ctrl+Alt+Shift+G shortcut; it has no effect when false.
        /// </summary>
        private bool UseBackDoor;

        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button importKeyButton;
        private System.Windows.Forms.Button requestKeybutton;
        private Infragistics.Win.Misc.UltraLabel instructionsLabel;

        private System.ComponentModel.IContainer components = null;

        public RequestAndImportKey(bool useBackDoor) {
            this.UseBackDoor = useBackDoor;
            this.InitializeComponent();
        }

        private void closeButton_Click(object sender, EventArgs e) {
            this.Close();
        }

        private void importKeyButton_Click(object sender, EventArgs e) {
            // Passing false asks for a full import with role, takeover, system-key and expiry
            // checks.
            ImportKey importKeyForm = new ImportKey(false);
            DialogResult result = importKeyForm.ShowDialog();
            if (result == DialogResult.Cancel)
                return;
            // Setting DialogResult on a modal form closes it and hands the result to its caller.
            this.DialogResult = result;
        }

        private void RequestAndImportKey_KeyDown(object sender, KeyEventArgs e) {
            if (e.Alt && e.Control && e.Shift && e.KeyCode == Keys.G && this.UseBackDoor) {
                (new GenerateFirstGlobalAdminKey()).ShowDialog();
                // Restarts right after the dialog closes, whatever result that dialog returned.
                Program.Restart();
            }
        }

        private void requestKeybutton_Click(object sender, EventArgs e) {
            RequestKey reqKeyForm = new RequestKey();
            reqKeyForm.ShowDialog();
        }

        #region Windows Form Controls
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            this.cancelButton = new System.Windows.Forms.Button();
            this.importKeyButton = new System.Windows.Forms.Button();
            this.requestKeybutton = new System.Windows.Forms.Button();
            this.instructionsLabel = new Infragistics.Win.Misc.UltraLabel();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(15, 165);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(160, 25);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // importKeyButton
            // 
            this.importKeyButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.importKeyButton.Location = new System.Drawing.Point(15, 125);
            this.importKeyButton.Name = "importKeyButton";
            this.importKeyButton.Size = new System.Drawing.Size(160, 25);
            this.importKeyButton.TabIndex = 4;
            this.importKeyButton.Text = "Import a key...";
            this.importKeyButton.UseVisualStyleBackColor = true;
            this.importKeyButton.Click += new System.EventHandler(this.importKeyButton_Click);
            // 
            // requestKeybutton
            // 
            this.requestKeybutton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestKeybutton.Location = new System.Drawing.Point(15, 85);
            this.requestKeybutton.Name = "requestKeybutton";
            this.requestKeybutton.Size = new System.Drawing.Size(160, 25);
            this.requestKeybutton.TabIndex = 3;
            this.requestKeybutton.Text = "Request a key...";
            this.requestKeybutton.UseVisualStyleBackColor = true;
            this.requestKeybutton.Click += new System.EventHandler(this.requestKeybutton_Click);
            // 
            // instructionsLabel
            // 
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            appearance1.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance1.FontData.BoldAsString = "True";
            appearance1.ForeColor = System.Drawing.Color.White;
            this.instructionsLabel.Appearance = appearance1;
            this.instructionsLabel.Location = new System.Drawing.Point(15, 15);
            this.instructionsLabel.Name = "instructionsLabel";
            this.instructionsLabel.Size = new System.Drawing.Size(415, 55);
            this.instructionsLabel.TabIndex = 6;
            this.instructionsLabel.Text = "Select security function from buttons below.";
            // 
            // RequestAndImportKey
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = Resources.splash;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(444, 204);
            this.Controls.Add(this.instructionsLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.importKeyButton);
            this.Controls.Add(this.requestKeybutton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RequestAndImportKey";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Request and Import a Key";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RequestAndImportKey_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
