/*
 * Shows a caption, a message and scrollable read-only details, all set by PopulateDialog. OK is
 * both the accept and the cancel button, so Enter and Escape each close the dialog with OK.
 */
using System.Windows.Forms;

namespace Zenvatec.Forms
{
    /// <summary>
    /// A message with details below it, in a read-only text that the user can select and copy, and
    /// an OK button.
    /// </summary>
    public class GenericDialogForm : Form
    {
        private Label messageLabel;
        private TextBox detailsTextBox;
        public Button cmdOK;

        public GenericDialogForm()
        {
            this.InitializeComponent();
        }

        /// <summary>Sets the caption, the message and the details.</summary>
        public void PopulateDialog(string caption, string message, string details)
        {
            this.Text = caption;
            this.messageLabel.Text = message;
            this.detailsTextBox.Text = details;
            // This puts the caret at the start with nothing selected, so the details do not appear
            // highlighted.
            this.detailsTextBox.Select(0, 0);
        }

        private void InitializeComponent()
        {
            this.messageLabel = new System.Windows.Forms.Label();
            this.detailsTextBox = new System.Windows.Forms.TextBox();
            this.cmdOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // messageLabel
            // 
            this.messageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.messageLabel.Location = new System.Drawing.Point(12, 12);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(420, 45);
            this.messageLabel.TabIndex = 0;
            // 
            // detailsTextBox
            // 
            this.detailsTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.detailsTextBox.Location = new System.Drawing.Point(12, 60);
            this.detailsTextBox.Multiline = true;
            this.detailsTextBox.Name = "detailsTextBox";
            this.detailsTextBox.ReadOnly = true;
            this.detailsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.detailsTextBox.Size = new System.Drawing.Size(420, 150);
            this.detailsTextBox.TabIndex = 1;
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.Location = new System.Drawing.Point(357, 220);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 25);
            this.cmdOK.TabIndex = 2;
            this.cmdOK.Text = "OK";
            // 
            // GenericDialogForm
            // 
            this.AcceptButton = this.cmdOK;
            this.CancelButton = this.cmdOK;
            this.ClientSize = new System.Drawing.Size(444, 257);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.detailsTextBox);
            this.Controls.Add(this.cmdOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "GenericDialogForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
