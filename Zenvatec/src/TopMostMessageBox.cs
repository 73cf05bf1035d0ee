using System.Windows.Forms;

namespace Zenvatec
{
    /// <summary>
    /// A message box that stays above every other window, so that a message raised from a
    /// background job or before the Main window exists is not hidden behind another window.
    /// </summary>
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string text)
        {
            return Show(text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            using (Form owner = new Form { TopMost = true, ShowInTaskbar = false })
            {
                return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
            }
        }
    }
}
