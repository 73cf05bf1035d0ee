/*
 * Builds an access key file from a key request and the choices an operator makes on this form.
 * Every editor, combo and check box change calls ValidateForm. ValidateForm enables Save only when
 * a request is present and parses, and a full name, network and role are chosen. Choosing a
 * network refills the property list. Checking "entire network" disables that list and clears its
 * checks. Save asks for a target path, then deserializes the request, fills an AccessKey from the
 * controls, writes it to the path, records history, and closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.DataLogger.EzIpClient;
using Zenvatec.Security;
using Zenvatec.TapWatch.Shared;
using Zenvatec.TapWatch.Shared.Security;
using Infragistics.Win.UltraWinListView;
using Zenvatec.TapWatch.Databases;
using Zenvatec.Combos;

namespace Zenvatec.Security
{
   public class CreateKey : CreateKeyBase
   {
      public CreateKey()
      {
         InitializeComponent();
         // The chained assignment sets both Visible and Enabled from the same flag, overriding the
         // designer's hidden and disabled defaults.
         AllowIpConnectUltraCheckEditor.Visible = AllowIpConnectUltraCheckEditor.Enabled = SecurityClient.IsAllowIpConnect;
         roleCombo.Populate(Role.ViewOnly, Role.NetworkAdministrator);
      }

      /// <summary>
      /// Unchecking every item when whole-network access is on leaves CheckedItems empty, so the
      /// saved key then carries no property entries.
      /// </summary>
      private void accessEntireNetworkEditor_CheckedChanged(object sender, EventArgs e)
      {
         if (accessEntireNetworkEditor.Checked)
         {
            propertyCheckList.Enabled = false;
            foreach (UltraListViewItem ultraListViewItem in propertyCheckList.Items)
               ultraListViewItem.CheckState = CheckState.Unchecked;
         }
         else
            propertyCheckList.Enabled = true;
      }

      private void CreateKey_Load(object sender, EventArgs e)
      {
         ValidateForm();
      }

      private void emailEditor_ValueChanged(object sender, EventArgs e)
      {
         ValidateForm();
      }

      private void expiresEditor_ValueChanged(object sender, EventArgs e)
      {
         ValidateForm();
      }

      private void fullNameEditor_ValueChanged(object sender, EventArgs e)
      {
         ValidateForm();
      }

      /// <summary>
      /// Notes, expiry and the IP option are optional; only the five checks below block saving, and
      /// they are evaluated in order, returning at the first failure.
      /// </summary>
      private bool IsFormDataValid()
      {
         // Verify that the request file editor has a value.
         if (requestFileEditor.Value == null)
            return false;
         // Verify that the value in the request file editor has valid serialized data.
         if (!KeyBase<KeyRequest>.IsValidSerializationData((string)requestFileEditor.Value))
            return false;
         // Verify that the full name editor has a value.
         if (fullNameEditor.Value == null)
            return false;
         // Verify that the network combo has a value.
         if (networkCombo.Value == null)
            return false;
         // Verify that the role combo has a value.
         if (roleCombo.Value == null)
            return false;
         return true;
      }

      /// <summary>
      /// Validation runs first, and the property list is refilled only for a non-null network, so
      /// clearing the combo keeps the previous network's items.
      /// </summary>
      private void networkCombo_ValueChanged(object sender, EventArgs e)
      {
         ValidateForm();
         if (networkCombo.Value != null)
            propertyCheckList.Populate((Guid)networkCombo.Value);
      }

      private void notesEditor_ValueChanged(object sender, EventArgs e)
      {
         ValidateForm();
      }

      private void AllowIpConnectUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
      {
         ValidateForm();
      }

      private void requestFileEditor_ValueChanged(object sender, EventArgs e)
      {
         ValidateForm();
      }

      private void roleCombo_ValueChanged(object sender, EventArgs e)
      {
         ValidateForm();
      }

      private void saveButton_Click(object sender, EventArgs e)
      {
         string strKeyRequest = null; 
         if (requestFileEditor.Value != null) 
            strKeyRequest = (string)requestFileEditor.Value;

         string fullName = null; 
         if (fullNameEditor.Value != null)
            fullName = (string)fullNameEditor.Value; 
         DateTime? expires = null; 
         if (expiresEditor.Value != null)
            expires = (DateTime?)expiresEditor.Value;

         // The prefix marks expiring keys in the suggested file name; for example, with an expiry
         // set the name becomes "Temp <role name> Key for <full name> at <network text>".
         string tempText = string.Empty;
         if (expires.HasValue)
            tempText = "Temp ";

         SaveFileDialog saveFileDialog = new SaveFileDialog();
         saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
         saveFileDialog.FileName = string.Format("{0}{1} Key for {2} at {3}", tempText, Role.GetRole((string)roleCombo.Value).Name, fullName, networkCombo.Text);
         saveFileDialog.Filter = "TapWatch3 Key Files (*.tw3key)|*.tw3key|All Files (*.*)|*.*";
         saveFileDialog.FilterIndex = 1;
         saveFileDialog.RestoreDirectory = true;
         if (saveFileDialog.ShowDialog() == DialogResult.OK)
         {
            // The request is parsed only after the user confirms a path; Save is enabled only
            // after IsFormDataValid has accepted the same string.
            KeyRequest keyRequest = KeyRequest.Deserialize(strKeyRequest); 
            AccessKey accessKey = new AccessKey();
            accessKey.Company = networkCombo.Text;
            // Expiry is stored in universal time; with no expiry the key's Expires is left
            // untouched.
            if (expires.HasValue)
               accessKey.Expires = expires.Value.ToUniversalTime();
            accessKey.FullName = fullName; 
            accessKey.Notes = notesEditor.Text;
            accessKey.NetworkKey = new NetworkKey((Guid)networkCombo.Value);
            accessKey.Role = Role.GetRole((string)roleCombo.Value);
            accessKey.SystemKey = keyRequest.SystemKey;
            accessKey.AllowIpConnect = AllowIpConnectUltraCheckEditor.Checked;
            foreach (UltraListViewItem ultraListViewItem in propertyCheckList.CheckedItems)
            {
               // Each list item's Key must be a Guid string, otherwise the Guid constructor throws
               // FormatException and no file is written.
               Guid id = new Guid(ultraListViewItem.Key);
               string name = ultraListViewItem.Text;
               accessKey.Properties.Add(new AccessKeyProperty(id, name));
            }
            // The file is written before history is recorded and the form closes, so an exception
            // from Serialize leaves no history entry and keeps the form open.
            accessKey.Serialize(saveFileDialog.FileName);
            CreateHistory(accessKey);
            Close();
         } 
      }

      /// <summary>
      /// The single gate for the Save button; every value-change handler and the Load event route
      /// through here.
      /// </summary>
      private void ValidateForm()
      {
         saveButton.Enabled = IsFormDataValid();
      }

      private void cancelButton_Click(object sender, EventArgs e)
      {
         Close();
      }

      // Windows Form Designer generated code.
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
            components.Dispose();
         base.Dispose(disposing);
      }

      /// <summary>
      /// Creates this form's own controls, adjusts the inherited ones, and wires all handlers; the
      /// SetChildIndex(…, 0) calls run in sequence, so the last control listed ends up frontmost.
      /// </summary>
      private void InitializeComponent()
      {
         this.roleCombo = new Zenvatec.Combos.RoleCombo();
         this.roleLabel = new Infragistics.Win.Misc.UltraLabel();
         this.networkLabel = new Infragistics.Win.Misc.UltraLabel();
         this.networkCombo = new Zenvatec.Combos.GovernedNetworkCombo();
         this.propertyCheckList = new Zenvatec.Combos.PropertyCheckList();
         this.ultraLabel5 = new Infragistics.Win.Misc.UltraLabel();
         this.accessEntireNetworkEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
         this.AllowIpConnectUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
         ((System.ComponentModel.ISupportInitialize)(this.requestFileEditor)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.notesEditor)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.roleCombo)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.networkCombo)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.propertyCheckList)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.accessEntireNetworkEditor)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.AllowIpConnectUltraCheckEditor)).BeginInit();
         this.SuspendLayout();
         // 
         // saveButton
         // 
         this.saveButton.Location = new System.Drawing.Point(225, 390);
         this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
         // 
         // requestFileEditor
         // 
         this.requestFileEditor.ValueChanged += new System.EventHandler(this.requestFileEditor_ValueChanged);
         // 
         // notesEditor
         // 
         this.notesEditor.Size = new System.Drawing.Size(280, 65);
         this.notesEditor.ValueChanged += new System.EventHandler(this.notesEditor_ValueChanged);
         // 
         // fullNameEditor
         // 
         this.fullNameEditor.ValueChanged += new System.EventHandler(this.fullNameEditor_ValueChanged);
         // 
         // expiresEditor
         // 
         this.expiresEditor.Location = new System.Drawing.Point(120, 180);
         this.expiresEditor.TabIndex = 16;
         this.expiresEditor.Value = null;
         this.expiresEditor.ValueChanged += new System.EventHandler(this.expiresEditor_ValueChanged);
         // 
         // cancelButton
         // 
         this.cancelButton.Location = new System.Drawing.Point(315, 390);
         this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
         // 
         // ultraLabel8
         // 
         this.ultraLabel8.Location = new System.Drawing.Point(10, 185);
         this.ultraLabel8.TabIndex = 15;
         // 
         // roleCombo
         // 
         this.roleCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.roleCombo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
         this.roleCombo.LimitToList = true;
         this.roleCombo.Location = new System.Drawing.Point(120, 131);
         this.roleCombo.Name = "roleCombo";
         this.roleCombo.Size = new System.Drawing.Size(280, 21);
         this.roleCombo.TabIndex = 12;
         this.roleCombo.ValueChanged += new System.EventHandler(this.roleCombo_ValueChanged);
         // 
         // roleLabel
         // 
         this.roleLabel.AutoSize = true;
         this.roleLabel.Location = new System.Drawing.Point(10, 136);
         this.roleLabel.Name = "roleLabel";
         this.roleLabel.Size = new System.Drawing.Size(31, 14);
         this.roleLabel.TabIndex = 11;
         this.roleLabel.Text = "Role:";
         // 
         // networkLabel
         // 
         this.networkLabel.AutoSize = true;
         this.networkLabel.Location = new System.Drawing.Point(10, 161);
         this.networkLabel.Name = "networkLabel";
         this.networkLabel.Size = new System.Drawing.Size(49, 14);
         this.networkLabel.TabIndex = 13;
         this.networkLabel.Text = "Network:";
         // 
         // networkCombo
         // 
         this.networkCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.networkCombo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
         this.networkCombo.LimitToList = true;
         this.networkCombo.Location = new System.Drawing.Point(120, 156);
         this.networkCombo.Name = "networkCombo";
         this.networkCombo.Size = new System.Drawing.Size(280, 21);
         this.networkCombo.TabIndex = 14;
         this.networkCombo.ValueChanged += new System.EventHandler(this.networkCombo_ValueChanged);
         // 
         // propertyCheckList
         // 
         this.propertyCheckList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.propertyCheckList.Enabled = false;
         this.propertyCheckList.Location = new System.Drawing.Point(120, 245);
         this.propertyCheckList.Name = "propertyCheckList";
         this.propertyCheckList.Size = new System.Drawing.Size(280, 130);
         this.propertyCheckList.TabIndex = 19;
         // 
         // ultraLabel5
         // 
         this.ultraLabel5.AutoSize = true;
         this.ultraLabel5.Location = new System.Drawing.Point(10, 225);
         this.ultraLabel5.Name = "ultraLabel5";
         this.ultraLabel5.Size = new System.Drawing.Size(59, 14);
         this.ultraLabel5.TabIndex = 17;
         this.ultraLabel5.Text = "Properties:";
         // 
         // accessEntireNetworkEditor
         // 
         this.accessEntireNetworkEditor.Checked = true;
         this.accessEntireNetworkEditor.CheckState = System.Windows.Forms.CheckState.Checked;
         this.accessEntireNetworkEditor.Location = new System.Drawing.Point(120, 220);
         this.accessEntireNetworkEditor.Name = "accessEntireNetworkEditor";
         this.accessEntireNetworkEditor.Size = new System.Drawing.Size(285, 20);
         this.accessEntireNetworkEditor.TabIndex = 18;
         this.accessEntireNetworkEditor.Text = "Allow access to entire network.";
         this.accessEntireNetworkEditor.CheckedChanged += new System.EventHandler(this.accessEntireNetworkEditor_CheckedChanged);
         // 
         // AllowIpConnectUltraCheckEditor
         // 
         this.AllowIpConnectUltraCheckEditor.Enabled = false;
         this.AllowIpConnectUltraCheckEditor.Location = new System.Drawing.Point(120, 202);
         this.AllowIpConnectUltraCheckEditor.Name = "AllowIpConnectUltraCheckEditor";
         this.AllowIpConnectUltraCheckEditor.Size = new System.Drawing.Size(285, 20);
         this.AllowIpConnectUltraCheckEditor.TabIndex = 202;
         this.AllowIpConnectUltraCheckEditor.Text = "Allow IP Connectivity";
         this.AllowIpConnectUltraCheckEditor.Visible = false;
         this.AllowIpConnectUltraCheckEditor.CheckedChanged += new System.EventHandler(this.AllowIpConnectUltraCheckEditor_CheckedChanged);
         // 
         // CreateKey
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.ClientSize = new System.Drawing.Size(414, 424);
         this.Controls.Add(this.AllowIpConnectUltraCheckEditor);
         this.Controls.Add(this.accessEntireNetworkEditor);
         this.Controls.Add(this.ultraLabel5);
         this.Controls.Add(this.propertyCheckList);
         this.Controls.Add(this.networkCombo);
         this.Controls.Add(this.roleCombo);
         this.Controls.Add(this.roleLabel);
         this.Controls.Add(this.networkLabel);
         this.Name = "CreateKey";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
         this.Text = "Create a Key";
         this.Load += new System.EventHandler(this.CreateKey_Load);
         this.Controls.SetChildIndex(this.ultraLabel8, 0);
         this.Controls.SetChildIndex(this.cancelButton, 0);
         this.Controls.SetChildIndex(this.requestFileEditor, 0);
         this.Controls.SetChildIndex(this.fullNameEditor, 0);
         this.Controls.SetChildIndex(this.notesEditor, 0);
         this.Controls.SetChildIndex(this.expiresEditor, 0);
         this.Controls.SetChildIndex(this.saveButton, 0);
         this.Controls.SetChildIndex(this.networkLabel, 0);
         this.Controls.SetChildIndex(this.roleLabel, 0);
         this.Controls.SetChildIndex(this.roleCombo, 0);
         this.Controls.SetChildIndex(this.networkCombo, 0);
         this.Controls.SetChildIndex(this.propertyCheckList, 0);
         this.Controls.SetChildIndex(this.ultraLabel5, 0);
         this.Controls.SetChildIndex(this.accessEntireNetworkEditor, 0);
         this.Controls.SetChildIndex(this.AllowIpConnectUltraCheckEditor, 0);
         ((System.ComponentModel.ISupportInitialize)(this.requestFileEditor)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.notesEditor)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.fullNameEditor)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.expiresEditor)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.roleCombo)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.networkCombo)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.propertyCheckList)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.accessEntireNetworkEditor)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.AllowIpConnectUltraCheckEditor)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      // Windows Form Designer generated fields.
      private System.ComponentModel.IContainer components = null;
      /// <summary>
      /// Controls this form adds on top of the inherited editors and buttons, all created in
      /// InitializeComponent.
      /// </summary>
      private RoleCombo roleCombo;
      private Infragistics.Win.Misc.UltraLabel roleLabel;
      private Infragistics.Win.Misc.UltraLabel networkLabel;
      private GovernedNetworkCombo networkCombo; 
      private PropertyCheckList propertyCheckList;
      private Infragistics.Win.Misc.UltraLabel ultraLabel5;
      private UltraCheckEditor accessEntireNetworkEditor;
      private UltraCheckEditor AllowIpConnectUltraCheckEditor;
   }
}
