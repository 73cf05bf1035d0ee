/*
 * Shows a message in the public TextLabel above one button that closes the dialog with Cancel.
 */
using System.Windows.Forms;

namespace Zenvatec.Forms
{
    /// <summary>
    /// A message with one button that closes it (Cancel unless its caller names it otherwise).
    /// </summary>
    public class CancelDialogForm : Form
    {
        public Label TextLabel;
        /// <summary>
        /// The new field hides Form.CancelButton, so it is also assigned to base.CancelButton below
        /// to keep Escape working.
        /// </summary>
        public new Button CancelButton;

        public CancelDialogForm()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.TextLabel = new System.Windows.Forms.Label();
            this.CancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TextLabel
            // 
            this.TextLabel.Location = new System.Drawing.Point(12, 12);
            this.TextLabel.Name = "TextLabel";
            this.TextLabel.Size = new System.Drawing.Size(360, 80);
            this.TextLabel.TabIndex = 0;
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(297, 100);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 25);
            this.CancelButton.TabIndex = 1;
            this.CancelButton.Text = "Cancel";
            // 
            // CancelDialogForm
            // 
            base.CancelButton = this.CancelButton;
            this.ClientSize = new System.Drawing.Size(384, 137);
            this.Controls.Add(this.TextLabel);
            this.Controls.Add(this.CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CancelDialogForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
