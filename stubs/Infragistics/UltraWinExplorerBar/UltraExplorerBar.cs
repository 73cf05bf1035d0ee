// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinExplorerBar): the explorer
// bar, a panel that its callers fill.
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum UltraExplorerBarViewStyle { Default, Office2003, Office2007 }

    public class UltraExplorerBar : Panel, ISupportInitialize
    {
        /// <summary>
        /// Kept only: the bar draws as a plain panel.
        /// </summary>
        public DefaultableBoolean UseOsThemes { get; set; }

        public UltraExplorerBarViewStyle ViewStyle { get; set; }

        void ISupportInitialize.BeginInit()
        {
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            ResumeLayout();
        }
    }
}
