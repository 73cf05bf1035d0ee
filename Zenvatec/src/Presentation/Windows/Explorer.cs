/*
 * User control that holds one docked Infragistics explorer bar and exposes it through Bar for
 * callers to populate.
 */
#region

using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;

#endregion

namespace Zenvatec.Presentation.Windows
{
    public partial class Explorer : UserControl
    {
        public Explorer()
        {
            InitializeComponent();
        }
    

        public UltraExplorerBar Bar
        {
            get { return explorerBar; }
        }

        
    }
}
