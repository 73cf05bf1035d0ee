/*
 * A fixed, centered, always-on-top window whose read-only scrolling text box, a public field,
 * callers fill with progress lines.
 */
using System.Windows.Forms;

namespace Zenvatec.Forms
{
    /// <summary>
    /// A window of progress lines, shown while a long job (the cache database's upgrade) runs.
    /// </summary>
    public class StatusForm : Form
    {
        public TextBox textBox;

        public StatusForm()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.textBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox.Multiline = true;
            this.textBox.Name = "textBox";
            this.textBox.ReadOnly = true;
            this.textBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox.TabIndex = 0;
            // 
            // StatusForm
            // 
            this.ClientSize = new System.Drawing.Size(500, 300);
            this.Controls.Add(this.textBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StatusForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
