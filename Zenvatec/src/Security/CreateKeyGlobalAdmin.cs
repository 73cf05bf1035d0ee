/*
 * Builds a GlobalAdministrator access key from a key request and writes it to a file the user
 * chooses. Loading the form and each wired editor change call ValidateForm, which toggles the save
 * button from IsFormDataValid. On save, the editor values feed a suggested file name. After the
 * user confirms, the request is deserialized and its system key, the fixed network ID and the role
 * go into the new key, which is written, passed to CreateHistory, and the form closes.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.Properties;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Security {
	public class CreateKeyGlobalAdmin : CreateKeyBase {
		private System.ComponentModel.IContainer components = null;
		
		#region Constructors
		public CreateKeyGlobalAdmin() {
			InitializeComponent();
		}
		#endregion

		#region Event Handlers
		private void CreateKeyGlobalAdmin_Load(object sender, EventArgs e) {
			ValidateForm();
		}

		private void emailEditor_ValueChanged(object sender, EventArgs e) {
			ValidateForm();
		}

		private void expiresEditor_ValueChanged(object sender, EventArgs e) {
			ValidateForm();
		}

		private void fullNameEditor_ValueChanged(object sender, EventArgs e) {
			ValidateForm();
		}

		private bool IsFormDataValid() {
			// The null check must come first: the value is cast to string and parsed only after it
			// is known to be present.
			if (requestFileEditor.Value == null) {
				return false;
			}
			else if (!KeyRequest.IsValidSerializationData((string)requestFileEditor.Value)) {
				return false;
			}
			else if (fullNameEditor.Value == null) {
				return false;
			}
			return true;
		}

		private void notesEditor_ValueChanged(object sender, EventArgs e) {
			ValidateForm();
		}

		private void requestFileEditor_ValueChanged(object sender, EventArgs e) {
			ValidateForm();
		}

		private void saveButton_Click(object sender, EventArgs e) {
			string requestKeyData = null;
			if (requestFileEditor.Value != null) {
				requestKeyData = (string)requestFileEditor.Value;
			}
			string fullName = null;
			if (fullNameEditor.Value != null) {
				fullName = (string)fullNameEditor.Value;
			}
			DateTime? expires = null;
			if (expiresEditor.Value != null) {
				expires = (DateTime)expiresEditor.Value;
			}
			String keyType = string.Empty;
			// With an expiry set, the default name begins with Temp followed by the role text;
			// otherwise it begins with the role text.
			if (expires.HasValue) {
				keyType = "Temp ";
			}

			// bring up the file dialog so they can save the admin key
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			dialog.FileName = string.Format("{0}Global Administrator Key for {1}", keyType, fullName);
			dialog.Filter = "TapWatch3 Key Files (*.tw3key)|*.tw3key|All Files (*.*)|*.*";
			dialog.FilterIndex = 1;
			dialog.RestoreDirectory = true;
			// Only a confirmed dialog creates anything; cancelling keeps this form open.
			if (dialog.ShowDialog() == DialogResult.OK) {
				KeyRequest keyRequest = KeyRequest.Deserialize(requestKeyData);
				AccessKey key = new AccessKey();
				key.Company = "Zenvatec Wireless Corporation";
				if (expires.HasValue) {
					// The editor's date is stored as UTC; with no date picked, the key's Expires
					// is never set.
					key.Expires = expires.Value.ToUniversalTime();
				}
				key.FullName = fullName;
				key.Notes = notesEditor.Text;
				key.AllowIpConnect = true;
				key.NetworkKey = new NetworkKey(new Guid("{AAF715F8-9866-4d55-8479-DD01C4032825}"));
				key.Role = Role.GlobalAdministrator;
				key.SystemKey = keyRequest.SystemKey;
				key.Serialize(dialog.FileName);

				// Runs only if Serialize did not throw, so a failed write records no history and
				// the form stays open.
				CreateHistory(key);

				Close();
			}
		}

		private void ValidateForm() {
			saveButton.Enabled = IsFormDataValid();
		}

		private void cancelButton_Click(object sender, EventArgs e) {
			Close();
		}
		#endregion

		#region Variables
		#endregion

		#region Misc Methods	

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Hooks up the event handlers and button positions; expiresEditor starts empty, so the
		/// default is a key without expiry.
		/// </summary>
		private void InitializeComponent() {
			((System.ComponentModel.ISupportInitialize)(this.requestFileEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.notesEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).BeginInit();
			this.SuspendLayout();
			// 
			// saveButton
			// 
			this.saveButton.Location = new System.Drawing.Point(225, 185);
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// requestFileEditor
			// 
			this.requestFileEditor.ValueChanged += new System.EventHandler(this.requestFileEditor_ValueChanged);
			// 
			// notesEditor
			// 
			this.notesEditor.ValueChanged += new System.EventHandler(this.notesEditor_ValueChanged);
			// 
			// fullNameEditor
			// 
			this.fullNameEditor.ValueChanged += new System.EventHandler(this.fullNameEditor_ValueChanged);
			// 
			// expiresEditor
			// 
			this.expiresEditor.Value = null;
			this.expiresEditor.ValueChanged += new System.EventHandler(this.expiresEditor_ValueChanged);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(315, 185);
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// CreateKeyGlobalAdmin
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(414, 224);
			this.Name = "CreateKeyGlobalAdmin";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Create a Global Admin Key";
			this.Load += new System.EventHandler(this.CreateKeyGlobalAdmin_Load);
			((System.ComponentModel.ISupportInitialize)(this.requestFileEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.notesEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
