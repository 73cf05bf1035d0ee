/*
 * Creates a new network and a NetworkAdministrator key for it from a key request plus a network
 * name. Changes to the request, name, expiry and network editors call ValidateForm, which also
 * requires a network name. Saving refuses a name already used by a known key. It writes the new
 * key to a user-chosen file and records history, then adds a matching record to the cached
 * database and writes a backup key from that record. It ends by raising the
 * security-context-changed notification and closing the form.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.Misc;
using Zenvatec.Properties;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Security {
	public class CreateKeyNetworkAdmin : CreateKeyBase {
		#region Variables
		/// <summary>
		/// The new network's name becomes the key's Company and is compared with existing company
		/// names before anything is saved.
		/// </summary>
		protected UltraTextEditor networkNameEditor;
		private UltraLabel networkNameLabel;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructors
		public CreateKeyNetworkAdmin() {
			InitializeComponent();
		}
		#endregion

		#region Event Handlers
		private void expiresEditor_ValueChanged(object sender, EventArgs e) {
			ValidateForm();
		}

		private void fullNameEditor_ValueChanged(object sender, EventArgs e) {
			ValidateForm();
		}

		private bool IsFormDataValid() {
			if (requestFileEditor.Value == null) {
				return false;
			}
			else if (!KeyRequest.IsValidSerializationData((string)requestFileEditor.Value)) {
				return false;
			}
			else if (fullNameEditor.Value == null) {
				return false;
			}
			else if (networkNameEditor.Value == null) {
				return false;
			}
			return true;
		}

		private void networkNameEditor_ValueChanged(object sender, EventArgs e) {
			ValidateForm();
		}

		private void requestFileEditor_ValueChanged(object sender, EventArgs e) {
			ValidateForm();
		}

		private void saveButton_Click(object sender, EventArgs e) {
			// The match ignores case, so a name such as NORTH is rejected when North exists; a
			// message is shown and nothing is created.
			Zenvatec.TapWatch.Databases.DataEntities.AccessKey existentKey = SecurityClient.AccessKeys.Where(a => a.CompanyName.ToLower() == networkNameEditor.Text.ToLower()).FirstOrDefault();
			if (existentKey != null) {
				TopMostMessageBox.Show(string.Format(Zenvatec.Properties.Resources.NetworkNameAlreadyExistsText, networkNameEditor.Text));
				return;
			}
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
			if (expires.HasValue) {
				keyType = "Temp ";
			}

			// bring up the file dialog so they can save the admin key
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			dialog.FileName = string.Format("{0}RBC Administrator Key for {1} at {2}", keyType, fullName, networkNameEditor.Text);
			dialog.Filter = "TapWatch3 Key Files (*.tw3key)|*.tw3key|All Files (*.*)|*.*";
			dialog.FilterIndex = 1;
			dialog.RestoreDirectory = true;
			if (dialog.ShowDialog() == DialogResult.OK) {
				KeyRequest keyRequest = KeyRequest.Deserialize(requestKeyData);
				AccessKey key = new AccessKey();
				key.Company = networkNameEditor.Text;
				if (expires.HasValue) {
					key.Expires = expires.Value.ToUniversalTime();
				}
				key.FullName = fullName;
				key.Notes = notesEditor.Text;
				// Each save makes a fresh random network ID, unlike the fixed ID used in the other
				// administrator forms.
				key.NetworkKey = new NetworkKey(Guid.NewGuid());
				key.Role = Role.NetworkAdministrator;
				key.SystemKey = keyRequest.SystemKey;
                key.Serialize(dialog.FileName);

                CreateHistory(key);

				// Database work starts only after the key file is written and history recorded; if
				// it throws, those stay in place, and neither the notification nor Close runs.
				Zenvatec.TapWatch.Databases.DataEntities.TapWatchDataContext dc = null;
				try {
                    dc = Context.GetCacheDataContext();
					// Stays empty when the user has neither flag; the EvvimexAdministrator check
					// comes first, so a user with both takes that branch.
					string parentName = string.Empty;
					// The parent name comes from the first unexpired key held for the current
					// user's administrator role (EVVIMEX administrator or higher, as the flag).
					if (SecurityClient.IsRoleEvvimexAdministrator) {
						// Any role ranked at or above EvvimexAdministrator qualifies, and a key
						// with no Expires value counts as unexpired.
						Zenvatec.TapWatch.Databases.DataEntities.AccessKey admin = SecurityClient.AccessKeys.Where(k => (Role.GetRole(k.Role) >= Role.EvvimexAdministrator) && (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();
						parentName = admin.FullName;
					}
					else if (SecurityClient.IsRoleGlobalAdministrator) {
						Zenvatec.TapWatch.Databases.DataEntities.AccessKey admin = SecurityClient.AccessKeys.Where(k => (k.Role == Role.GlobalAdministrator.Code) && (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();
						parentName = admin.FullName;
					}

					// Unlike the written file, this record stores the parent administrator's name
					// rather than the holder's, uses the system key from SystemKey.GetSystemKey
					// rather than the request's, and has no expiry.
					Zenvatec.TapWatch.Databases.DataEntities.AccessKey dbKey = new Zenvatec.TapWatch.Databases.DataEntities.AccessKey();
					dbKey.ID = System.Guid.NewGuid();
					dbKey.AllowIpConnect = key.AllowIpConnect;
					dbKey.CompanyName = key.Company;
					dbKey.FullName = parentName;
					dbKey.Notes = key.Notes;
					dbKey.NetworkKey = key.NetworkKey.ID;
					dbKey.Role = Role.NetworkAdministrator.Code;
					dbKey.SystemKey = Zenvatec.TapWatch.Shared.Security.SystemKey.GetSystemKey().ID;
					dc.AccessKeys.InsertOnSubmit(dbKey);
					dc.SubmitChanges();

					// The backup is built from the stored record, so it carries that record's ID,
					// parent name and system key.
					Zenvatec.TapWatch.Shared.Security.AccessKey newKey = new Zenvatec.TapWatch.Shared.Security.AccessKey(dbKey);
                    string keyPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\TapWatch3\RBC Administrator Key Backups\";
                    if (!System.IO.Directory.Exists(keyPath)) {
                        System.IO.Directory.CreateDirectory(keyPath);
                    }
                    string newKeyName = string.Format("RBC Administrator Key for {0} at {1}", parentName, dbKey.CompanyName);
                    newKey.Serialize(keyPath + newKeyName + ".tw3key");
					dc.Connection.Close();
				}
				finally {
					if (dc != null) {
						dc.Dispose();
					}
				}
                SecurityClient.RaiseSecurityContextChanged();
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

		#region Misc Methods	

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds the network name editor and label, moves the buttons down and makes the form taller
		/// to fit; the SetChildIndex calls set the controls' z-order.
		/// </summary>
		private void InitializeComponent() {
			this.networkNameEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.networkNameLabel = new Infragistics.Win.Misc.UltraLabel();
			((System.ComponentModel.ISupportInitialize)(this.requestFileEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.notesEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.networkNameEditor)).BeginInit();
			this.SuspendLayout();
			// 
			// saveButton
			// 
			this.saveButton.Location = new System.Drawing.Point(225, 210);
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// requestFileEditor
			// 
			this.requestFileEditor.Location = new System.Drawing.Point(137, 10);
			this.requestFileEditor.Size = new System.Drawing.Size(263, 21);
			this.requestFileEditor.ValueChanged += new System.EventHandler(this.requestFileEditor_ValueChanged);
			// 
			// notesEditor
			// 
			this.notesEditor.Location = new System.Drawing.Point(137, 60);
			this.notesEditor.Size = new System.Drawing.Size(263, 80);
			// 
			// fullNameEditor
			// 
			this.fullNameEditor.Location = new System.Drawing.Point(137, 35);
			this.fullNameEditor.Size = new System.Drawing.Size(263, 21);
			this.fullNameEditor.ValueChanged += new System.EventHandler(this.fullNameEditor_ValueChanged);
			// 
			// expiresEditor
			// 
			this.expiresEditor.Location = new System.Drawing.Point(137, 173);
			this.expiresEditor.Size = new System.Drawing.Size(128, 21);
			this.expiresEditor.TabIndex = 12;
			this.expiresEditor.Value = null;
			this.expiresEditor.ValueChanged += new System.EventHandler(this.expiresEditor_ValueChanged);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(315, 210);
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// ultraLabel8
			// 
			this.ultraLabel8.Location = new System.Drawing.Point(10, 178);
			this.ultraLabel8.TabIndex = 11;
			// 
			// networkNameEditor
			// 
			this.networkNameEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.networkNameEditor.Location = new System.Drawing.Point(137, 146);
			this.networkNameEditor.Name = "networkNameEditor";
			this.networkNameEditor.Size = new System.Drawing.Size(263, 21);
			this.networkNameEditor.TabIndex = 10;
			this.networkNameEditor.ValueChanged += new System.EventHandler(this.networkNameEditor_ValueChanged);
			// 
			// networkNameLabel
			// 
			this.networkNameLabel.AutoSize = true;
			this.networkNameLabel.Location = new System.Drawing.Point(10, 151);
			this.networkNameLabel.Name = "networkNameLabel";
			this.networkNameLabel.Size = new System.Drawing.Size(108, 14);
			this.networkNameLabel.TabIndex = 9;
			this.networkNameLabel.Text = "New Network Name:";
			// 
			// CreateKeyNetworkAdmin
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(414, 244);
			this.Controls.Add(this.networkNameEditor);
			this.Controls.Add(this.networkNameLabel);
			this.Name = "CreateKeyNetworkAdmin";
			this.Text = "Create a New Network and Associated RBC Admin Key";
			this.Controls.SetChildIndex(this.ultraLabel8, 0);
			this.Controls.SetChildIndex(this.requestFileEditor, 0);
			this.Controls.SetChildIndex(this.fullNameEditor, 0);
			this.Controls.SetChildIndex(this.notesEditor, 0);
			this.Controls.SetChildIndex(this.expiresEditor, 0);
			this.Controls.SetChildIndex(this.saveButton, 0);
			this.Controls.SetChildIndex(this.cancelButton, 0);
			this.Controls.SetChildIndex(this.networkNameLabel, 0);
			this.Controls.SetChildIndex(this.networkNameEditor, 0);
			((System.ComponentModel.ISupportInitialize)(this.requestFileEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.notesEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.networkNameEditor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
