// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinEditors): the check editor
// over a CheckBox (Checked, CheckState, CheckedChanged, Text are the CheckBox's own).
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraCheckEditor : CheckBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
