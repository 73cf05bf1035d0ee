using Infragistics.Win.UltraWinToolbars;
using Zenvatec.Grids;
using Zenvatec.Security;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Forms
{
    /// <summary>
    /// The repeaters of the active property: a tab of its detail. While the RF network runs, a
    /// repeater that is reset registers to the active row (the Main window's Enable RF tool starts
    /// the grid listening).
    /// </summary>
    public class RepeatersForm : SiteDataForm
    {
        private readonly RepeaterGrid repeaterGrid;

        public RepeatersForm()
            : this(new RepeaterGrid())
        {
        }

        private RepeatersForm(RepeaterGrid repeaterGrid)
            : base(repeaterGrid, "repeaterGrid", "Repeaters", "Repeater", "Delete Repeaters", "Export Repeater List")
        {
            this.repeaterGrid = repeaterGrid;
            Activated += (sender, e) => Context.MainForm.ToolbarsManager.Tools["FileConnectEnableRF"].ToolClick += RepeatersForm_ToolClick;
            Deactivate += (sender, e) => Context.MainForm.ToolbarsManager.Tools["FileConnectEnableRF"].ToolClick -= RepeatersForm_ToolClick;
        }

        /// <summary>The page's tools, and Enable RF for whoever may edit the site.</summary>
        internal override void InitializeToolbar()
        {
            if (MdiParent != null)
                Context.MainForm.ConfigureTool("FileConnectEnableRF", true, SecurityClient.IsGreaterThan(Role.ViewOnly, Context.ActiveProperty));
            base.InitializeToolbar();
        }

        private void RepeatersForm_ToolClick(object sender, ToolClickEventArgs e)
        {
            repeaterGrid.RepeaterGrid_ToolClick(sender, e);
        }
    }
}
