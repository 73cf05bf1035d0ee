/*
 * Builds a takeover access key from a key request file, a full name, an expiry time, a network and
 * a property, then writes it to a file the user picks. The value-changed handlers for these inputs
 * all call ValidateForm, which enables the save button only while IsFormDataValid passes. Choosing
 * a network fills the property combo from that network's Guid; clearing the network empties and
 * disables it. The expiry must be at least 24 hours and at most seven days from now. This range is
 * checked both for the save button and when the expiry editor is validated.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;

using Zenvatec.Combos;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Security
{
	/// <summary>
	/// Dialog that creates a takeover key.
	/// </summary>
	public class CreateKeyTakeover : Zenvatec.Security.CreateKeyBase
	{
        /// <summary>
        /// Its Value is read as a Guid, both to fill propertyCombo and to build the key's
        /// NetworkKey.
        /// </summary>
        private Zenvatec.Combos.GovernedNetworkCombo networkCombo;
        private Infragistics.Win.Misc.UltraLabel networkLabel;
        private Infragistics.Win.Misc.UltraLabel ultraLabel5;
        private Zenvatec.Combos.PropertyCombo propertyCombo;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public CreateKeyTakeover()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // With exactly two items, index 1 is selected and the combo is locked.
            // networkCombo_ValueChanged is already wired by InitializeComponent, so any change of
            // Value here also fills the property combo.
            if (this.networkCombo.Items.Count == 2)
            {
                this.networkCombo.SelectedIndex = 1;
                this.networkCombo.ReadOnly = true;
            }
        }

        private void CreateKeyTakeover_Load(object sender, System.EventArgs e)
        {
            // The extra ten minutes keeps the default above the 24-hour minimum for a while. For
            // example, if the dialog opens at 09:00, the default is 09:10 the next day, and it
            // stays valid until 09:10 today.
            this.expiresEditor.DateTime = DateTime.Now + new TimeSpan(24, 10, 0);
        }

        private void expiresEditor_ValueChanged(object sender, System.EventArgs e)
        {
            this.ValidateForm();
        }

        private void fullNameEditor_ValueChanged(object sender, System.EventArgs e)
        {
            this.ValidateForm();
        }

        /// <summary>
        /// Returns false at the first failed check. For example, at Monday 12:00, an expiry of
        /// Tuesday 11:59 fails the minimum, and an expiry of next Monday 12:01 fails the maximum.
        /// </summary>
        private bool IsFormDataValid()
        {
            // Here is the test for the date.
            if (this.expiresEditor.DateTime < DateTime.Now)
            {
                return false;
            }
            if (this.expiresEditor.DateTime < DateTime.Now + new TimeSpan(24,0,0))
            {
                // We won't let them expire NOW. They must be valid for at least 24 hours!!
                return false;
            }
            if (this.expiresEditor.DateTime > DateTime.Now + new TimeSpan(7, 0, 0, 0))
            {
                // We won't let them expire more than a week away!!
                return false;
            }

            // Here is the test for the file name of the key file.
            if (this.requestFileEditor.Value == null)
            {
                return false;
            }
            // The value is cast to string, so a value of any other type would throw here instead
            // of returning false.
            if (!KeyBase<KeyRequest>.IsValidSerializationData((string)this.requestFileEditor.Value))
            {
                return false;
            }

            // Here is the test for the full name.
            if (this.fullNameEditor.Value == null)
            {
                return false;
            }

            // Here is the test for the network and the property.
            if (this.networkCombo.Value == null) 
            {
                return false;
            }
            if (this.propertyCombo.Value == null)
            {
                return false;
            }

            return true;
        }

        private void networkCombo_ValueChanged(object sender, System.EventArgs e)
        {
            // Validation runs before the property combo is refreshed, so it sees the old property
            // value. A later change to the property combo raises propertyCombo1_ValueChanged,
            // which validates again.
            this.ValidateForm();

            if (this.networkCombo.Value == null)
            {
                this.propertyCombo.Clear();
                this.propertyCombo.Enabled = false;
            }
            else
            {
                // Casts the network value to Guid; any other value type would throw.
                this.propertyCombo.Populate((Guid)this.networkCombo.Value);
                this.propertyCombo.Enabled = true;
            }
        }

        private void propertyCombo1_ValueChanged(object sender, System.EventArgs e)
        {
            this.ValidateForm();
        }

        private void requestFileEditor_ValueChanged(object sender, System.EventArgs e)
        {
            this.ValidateForm();
        }

        private void saveButton_Click(object sender, System.EventArgs e)
        {
            // Build the data needed to create the key
            string requestfile = null;
            if (this.requestFileEditor.Value != null) 
            {
                requestfile = (string)this.requestFileEditor.Value;
            }
            string fullname = null;
            if (this.fullNameEditor.Value != null) 
            {
                fullname = (string)this.fullNameEditor.Value;
            }
            DateTime? expires = null;
            if (this.expiresEditor.Value != null) 
            {
                expires = (DateTime)this.expiresEditor.Value;
            }

            // We need to pick a file type and a place to put it.
            string filename = string.Empty;

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // filename is empty, so the suggested name is "Takeover Key for" plus the full name,
            // "at", and the shown property text.
            dialog.FileName = String.Format("{0}Takeover Key for {1} at {2}", filename, fullname, this.propertyCombo.Text);
            dialog.Filter = "TapWatch3 Key Files (*.tw3key)|*.tw3key|All Files (*.*)|*.*" ;
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The request file is deserialized only after the user confirms a target file.
                // Only its SystemKey is copied into the new key.
                KeyRequest keyRequest = KeyBase<KeyRequest>.Deserialize(requestfile);

                AccessKey key = new AccessKey();
                key.IsTakeoverKey = true;
                key.Company = this.networkCombo.Text;
                if (expires.HasValue)
                {
                    // The expiry is stored in UTC, while the editor and the range checks use local
                    // time.
                    key.Expires = expires.Value.ToUniversalTime();
                }
                key.FullName = fullname;
                key.Notes = this.notesEditor.Text;
                // The Guid casts here and at propertyCombo rely on both combos having a value,
                // which IsFormDataValid requires before it enables the button.
                key.NetworkKey = new NetworkKey((Guid)this.networkCombo.Value);
                key.Role = Role.Takeover;
                key.SystemKey = keyRequest.SystemKey;

                Guid propertyKey = (Guid)this.propertyCombo.Value;
                string propertyName = this.propertyCombo.Text;
                key.Properties.Add(new AccessKeyProperty(propertyKey, propertyName));

                key.Serialize(dialog.FileName);

                // The history entry is written only after the key file is serialized. If the file
                // dialog is cancelled, the form stays open with nothing written.
                CreateHistory(key);

                this.Close();
            }
        }

        private void ValidateForm()
        {
            this.saveButton.Enabled = this.IsFormDataValid();
        }

        /// <summary>
        /// Setting e.Cancel keeps focus in the expiry editor until the range holds. The cancel
        /// button has CausesValidation off, so the dialog can still be closed. The message box
        /// result is not used.
        /// </summary>
        private void expiresEditor_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.ValidateForm();

            if (this.expiresEditor.DateTime < DateTime.Now ||
                this.expiresEditor.DateTime < DateTime.Now + new TimeSpan(24, 0, 0) ||
                this.expiresEditor.DateTime > DateTime.Now + new TimeSpan(7, 0, 0, 0))
            {
                e.Cancel = true;
                TopMostMessageBox.Show(Zenvatec.Properties.Resources.SecurityExpirationText,
                    Zenvatec.Properties.Resources.SecurityExpirationCaption,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }
        }

        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on explicit disposal; the base class handles
			// the rest.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.networkCombo = new Zenvatec.Combos.GovernedNetworkCombo();
            this.networkLabel = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel5 = new Infragistics.Win.Misc.UltraLabel();
            this.propertyCombo = new Zenvatec.Combos.PropertyCombo();
            ((System.ComponentModel.ISupportInitialize)(this.requestFileEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.notesEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.propertyCombo)).BeginInit();
            this.SuspendLayout();
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(225, 235);
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // fullNameEditor
            // 
            this.fullNameEditor.ValueChanged += new System.EventHandler(this.fullNameEditor_ValueChanged);
            // 
            // expiresEditor
            // 
            this.expiresEditor.Location = new System.Drawing.Point(120, 195);
            this.expiresEditor.TabIndex = 16;
            this.expiresEditor.Value = null;
            this.expiresEditor.ValueChanged += new System.EventHandler(this.expiresEditor_ValueChanged);
            this.expiresEditor.Validating += new System.ComponentModel.CancelEventHandler(this.expiresEditor_Validating);
            // 
            // cancelButton
            // 
            this.cancelButton.CausesValidation = false;
            this.cancelButton.Location = new System.Drawing.Point(315, 235);
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // ultraLabel8
            // 
            this.ultraLabel8.Location = new System.Drawing.Point(10, 200);
            this.ultraLabel8.TabIndex = 15;
            // 
            // networkCombo
            // 
            this.networkCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.networkCombo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.networkCombo.LimitToList = true;
            this.networkCombo.Location = new System.Drawing.Point(120, 145);
            this.networkCombo.Name = "networkCombo";
            this.networkCombo.Size = new System.Drawing.Size(280, 21);
            this.networkCombo.TabIndex = 12;
            this.networkCombo.ValueChanged += new System.EventHandler(this.networkCombo_ValueChanged);
            // 
            // networkLabel
            // 
            this.networkLabel.AutoSize = true;
            this.networkLabel.Location = new System.Drawing.Point(10, 150);
            this.networkLabel.Name = "networkLabel";
            this.networkLabel.Size = new System.Drawing.Size(49, 14);
            this.networkLabel.TabIndex = 11;
            this.networkLabel.Text = "Network:";
            // 
            // ultraLabel5
            // 
            this.ultraLabel5.AutoSize = true;
            this.ultraLabel5.Location = new System.Drawing.Point(10, 175);
            this.ultraLabel5.Name = "ultraLabel5";
            this.ultraLabel5.Size = new System.Drawing.Size(50, 14);
            this.ultraLabel5.TabIndex = 13;
            this.ultraLabel5.Text = "Property:";
            // 
            // propertyCombo
            // 
            this.propertyCombo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.propertyCombo.LimitToList = true;
            this.propertyCombo.Location = new System.Drawing.Point(120, 170);
            this.propertyCombo.Name = "propertyCombo";
            this.propertyCombo.Size = new System.Drawing.Size(280, 21);
            this.propertyCombo.TabIndex = 14;
            this.propertyCombo.ValueChanged += new System.EventHandler(this.propertyCombo1_ValueChanged);
            // 
            // CreateKeyTakeover
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(414, 269);
            this.Controls.Add(this.propertyCombo);
            this.Controls.Add(this.ultraLabel5);
            this.Controls.Add(this.networkCombo);
            this.Controls.Add(this.networkLabel);
            this.Name = "CreateKeyTakeover";
            this.Text = "Create a Takeover Key";
            this.Load += new System.EventHandler(this.CreateKeyTakeover_Load);
            this.Controls.SetChildIndex(this.ultraLabel8, 0);
            this.Controls.SetChildIndex(this.networkLabel, 0);
            this.Controls.SetChildIndex(this.networkCombo, 0);
            this.Controls.SetChildIndex(this.requestFileEditor, 0);
            this.Controls.SetChildIndex(this.fullNameEditor, 0);
            this.Controls.SetChildIndex(this.notesEditor, 0);
            this.Controls.SetChildIndex(this.expiresEditor, 0);
            this.Controls.SetChildIndex(this.saveButton, 0);
            this.Controls.SetChildIndex(this.cancelButton, 0);
            this.Controls.SetChildIndex(this.ultraLabel5, 0);
            this.Controls.SetChildIndex(this.propertyCombo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.requestFileEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.notesEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.propertyCombo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
