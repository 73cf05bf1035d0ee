using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;

namespace Zenvatec.Forms
{
    /// <summary>
    /// The reports of the active property, one tab each (the installation summary); the open one
    /// is Context.ReportsForm.
    /// </summary>
    public class ReportsForm : TapWatchFormBase
    {
        internal UltraTabControl tabControl;

        public ReportsForm()
        {
            tabControl = new UltraTabControl { Dock = DockStyle.Fill, Name = "tabControl" };
            tabControl.Tabs.Add("InstallationSummary", "Installation Summary");
            Controls.Add(tabControl);
            Text = "Reports";

            Context.ReportsForm = this;
            FormClosed += (sender, e) =>
            {
                if (Context.ReportsForm == this) Context.ReportsForm = null;
            };
        }

        internal override string MdiFormTitle
        {
            get { return SiteSummaryForm.SiteTitle; }
        }
    }
}
