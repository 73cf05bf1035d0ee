/*
 * Form that hosts a presentation control and, before closing, asks whether to save that control's
 * unsaved changes. Key and NavigationGroup are plain settable strings.
 */
namespace Zenvatec.Presentation.Windows
{
    using Zenvatec.Properties;
    using System.Drawing;
    using System.Windows.Forms;

    public class ChildForm : Form
    {
        public ChildForm()
        {
            InitializeComponent();
        }

        public string Key { get; set; }

        public string NavigationGroup { get; set; }

        private void ChildForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Assumes the first child control is the presentation control; with no controls, or
            // another type in that slot, this line throws.
            var presentationControl = (IPresentationControl)this.Controls[0];
            if (presentationControl.IsDirty)
            {
                // Yes runs UpdateAction and lets the form close, No closes without saving, and
                // Cancel keeps the form open.
                DialogResult result = MessageBox.Show(Resources.ChildFormCloseMessageText, Resources.ChildFormCloseMessageCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (result == DialogResult.Yes)
                {
                    presentationControl.UpdateAction();
                }
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // ChildForm
            //
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "ChildForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChildForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
