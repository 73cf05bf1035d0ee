/*
 * Collects a bug type and a description and turns them into feedback for a recipient and subject
 * taken from resources. The Send handler tries to build an Outlook mail through COM interop and
 * show it to the user. Any exception along that path falls through to a dialog that shows the same
 * formatted body, together with the recipient and subject. Both paths close the form afterwards.
 * The constructor fills in placeholder text from resources, and SecureForm only sets up the
 * toolbar.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using OutlookApplication = Microsoft.Office.Interop.Outlook.Application;
using OutlookMailItem = Microsoft.Office.Interop.Outlook.MailItem;
using OutlookRecipient = Microsoft.Office.Interop.Outlook.Recipient;

namespace Zenvatec.Forms
{
    /// <summary>
    /// Sends feedback as a prepared Outlook mail that the user reviews before sending; if Outlook
    /// is not available, a dialog shows the same text instead.
    /// </summary>
    public class BugReportForm : TapWatchFormBase
    {
        private Infragistics.Win.UltraWinEditors.UltraTextEditor descriptionEditor;
        private Infragistics.Win.Misc.UltraLabel descriptionLabel;
        private Infragistics.Win.Misc.UltraLabel bugTypeLabel;
        private Infragistics.Win.Misc.UltraButton cancelButton;
        private Infragistics.Win.Misc.UltraButton sendButton;
        private Zenvatec.Combos.BugTypeCombo bugTypeEditor;

        private System.ComponentModel.IContainer components = null;

        public BugReportForm()
        {
            InitializeComponent();

            // The description editor starts out holding a resource message that the user types
            // over; whatever text remains here is what gets sent as the description.
            descriptionEditor.Text = Properties.Resources.BugReportContentMessage;
            // NullText shows the type label resource while no bug type is chosen, so the combo
            // needs no separate hint.
            bugTypeEditor.NullText = Properties.Resources.BugReportTypeLabel;

            // Focus is moved to the label so the description placeholder text is not selected when
            // the form opens.
            bugTypeLabel.Select();
        }

        public override void SecureForm()
        {
            InitializeToolbar();
        }

        private void descriptionEditor_Enter(object sender, EventArgs e)
        {
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Creating the Outlook COM object throws when Outlook is not installed, which
                // sends control to the fallback dialog below.
                OutlookApplication outlookApplication = new ApplicationClass();
                string versionString = Environment.OSVersion.VersionString;

                // CreateItem returns a general item object, which is cast to a mail item so its
                // To, Subject and Body can be set.
                OutlookMailItem mail = (OutlookMailItem)outlookApplication.CreateItem(OlItemType.olMailItem);
                mail.To = Properties.Resources.BugReportRecipient;
                mail.Subject = Properties.Resources.BugReportSubject;
                // The body template takes four arguments in this order: bug type, description,
                // application version and OS version; changing the resource template requires
                // keeping this order.
                mail.Body = String.Format(Properties.Resources.BugReportContent, bugTypeEditor.Text, descriptionEditor.Text, Assembly.GetExecutingAssembly().GetName().Version, versionString);
                // Display(false) opens the mail without blocking, so the form can close while the
                // user edits and sends the mail in Outlook.
                mail.Display(false);

                this.Close();
            }
            catch (System.Exception)
            {
                string versionString = Environment.OSVersion.VersionString;
                // The fallback builds the same body text as the mail, so the user can copy it and
                // send it by hand to the recipient and subject shown.
                string dlgMessage = String.Format(Properties.Resources.BugReportErrorNeedMSOutlook, Properties.Resources.BugReportRecipient, Properties.Resources.BugReportSubject);
                string message = String.Format(Properties.Resources.BugReportContent, bugTypeEditor.Text, descriptionEditor.Text, Assembly.GetExecutingAssembly().GetName().Version, versionString);
                
                using (GenericDialogForm outlookRequiredDialog = new GenericDialogForm())
                {
                    // The form itself is TopMost, so the dialog is made TopMost as well and is not
                    // hidden behind it.
                    outlookRequiredDialog.TopMost = true;
                    outlookRequiredDialog.StartPosition = FormStartPosition.CenterParent;
                    outlookRequiredDialog.PopulateDialog("Microsoft Outlook Required!", dlgMessage, message);
                    outlookRequiredDialog.Focus();
                    outlookRequiredDialog.cmdOK.Focus();
                    // ShowDialog blocks until the user dismisses the dialog. The Close below
                    // therefore runs only afterwards, and the using block disposes the dialog at
                    // that point.
                    outlookRequiredDialog.ShowDialog();
                }

                this.Close();
            }

        }

        private void cancelButton_Click(object sender,EventArgs e)
        {
            this.Close();
            // Disposes the form right after closing it, on top of the default Close behaviour.
            base.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose; the base class then
            // releases the rest of the form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout and wires the handlers. Send is the AcceptButton and Cancel
        /// is the CancelButton, so Enter sends and Escape cancels. Renaming a handler also requires
        /// renaming its subscription here.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance Appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BugReportForm));
            this.descriptionEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.descriptionLabel = new Infragistics.Win.Misc.UltraLabel();
            this.bugTypeLabel = new Infragistics.Win.Misc.UltraLabel();
            this.cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.sendButton = new Infragistics.Win.Misc.UltraButton();
            this.bugTypeEditor = new Zenvatec.Combos.BugTypeCombo();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bugTypeEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // descriptionEditor
            // 
            this.descriptionEditor.AcceptsReturn = true;
            this.descriptionEditor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.descriptionEditor.Location = new System.Drawing.Point(115, 35);
            this.descriptionEditor.Multiline = true;
            this.descriptionEditor.Name = "descriptionEditor";
            this.descriptionEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this.descriptionEditor.Size = new System.Drawing.Size(300, 145);
            this.descriptionEditor.TabIndex = 3;
            this.descriptionEditor.Enter += new System.EventHandler(this.descriptionEditor_Enter);
            // 
            // descriptionLabel
            // 
            Appearance6.TextHAlignAsString = "Right";
            this.descriptionLabel.Appearance = Appearance6;
            this.descriptionLabel.Location = new System.Drawing.Point(10, 40);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(100, 15);
            this.descriptionLabel.TabIndex = 2;
            this.descriptionLabel.Text = "Description:";
            // 
            // bugTypeLabel
            // 
            appearance1.TextHAlignAsString = "Right";
            this.bugTypeLabel.Appearance = appearance1;
            this.bugTypeLabel.Location = new System.Drawing.Point(10, 15);
            this.bugTypeLabel.Name = "bugTypeLabel";
            this.bugTypeLabel.Size = new System.Drawing.Size(100, 15);
            this.bugTypeLabel.TabIndex = 0;
            this.bugTypeLabel.Text = "Type:";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.CausesValidation = false;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(316, 190);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 30);
            this.cancelButton.TabIndex = 1001;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // sendButton
            // 
            this.sendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sendButton.Location = new System.Drawing.Point(211, 190);
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new System.Drawing.Size(100, 30);
            this.sendButton.TabIndex = 1000;
            this.sendButton.Text = "Send";
            this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
            // 
            // bugTypeEditor
            // 
            this.bugTypeEditor.CausesValidation = false;
            this.bugTypeEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.bugTypeEditor.LimitToList = true;
            this.bugTypeEditor.Location = new System.Drawing.Point(115, 10);
            this.bugTypeEditor.Name = "bugTypeEditor";
            this.bugTypeEditor.Size = new System.Drawing.Size(145, 21);
            this.bugTypeEditor.TabIndex = 1002;
            // 
            // BugReportForm
            // 
            this.AcceptButton = this.sendButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(436, 238);
            this.Controls.Add(this.bugTypeEditor);
            this.Controls.Add(this.sendButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.descriptionEditor);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.bugTypeLabel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(444, 265);
            this.Name = "BugReportForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Send Feedback to Zenvatec";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.descriptionEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bugTypeEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
