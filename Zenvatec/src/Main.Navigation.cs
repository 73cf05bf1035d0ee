using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Zenvatec.Forms;
using Zenvatec.Grids;
using Zenvatec.Security;
using Zenvatec.TapWatch.Databases.DataEntities;
using Resources = Zenvatec.Properties.Resources;

namespace Zenvatec
{
    /// <summary>
    /// The Main window's navigation to a property's detail, and the New, Delete and Clear Grid
    /// Filters tools on the active form.
    /// </summary>
    public partial class Main : Form
    {
        /// <summary>
        /// Opens the detail of the active property beside the property list, one tab each: site
        /// summary, buildings, units, repeaters and service notes. The tabs of a property opened
        /// before are closed first.
        /// </summary>
        internal void GoToPropertyDetail()
        {
            Property property = Context.ActiveProperty;
            if (property == null)
            {
                TopMostMessageBox.Show(Resources.NoPropertySelectedText);
                return;
            }
            if (!SecurityClient.CanAccess(property.ID, property.NetworkKey))
            {
                TopMostMessageBox.Show(Resources.NotAllowedToSeePropDetail);
                return;
            }

            Context.SetStatusMessage(Resources.LoadingPropertyDetailMessage);
            SiteSummaryForm siteSummaryForm;
            using (new WaitCursor())
            {
                mdiManager.BeginUpdate();
                Program.SuspendDataSourceInitialization();
                Context.InitializingSiteForms = true;
                try
                {
                    foreach (Form child in MdiChildren)
                    {
                        if (!(child is PropertyListForm)) child.Close();
                    }
                    siteSummaryForm = new SiteSummaryForm { MdiParent = this };
                    siteSummaryForm.Show();
                    new BuildingsForm { MdiParent = this }.Show();
                    new UnitsForm { MdiParent = this }.Show();
                    new RepeatersForm { MdiParent = this }.Show();
                    new ServiceNotesForm { MdiParent = this }.Show();
                }
                finally
                {
                    Program.ResumeDataSourceInitialization();
                    Context.InitializingSiteForms = false;
                    mdiManager.EndUpdate();
                }
                siteSummaryForm.Activate();
            }
            Context.SetStatusMessage(string.Empty);
        }

        /// <summary>
        /// The New tool: a new property on the property list, else a new row in the active form's
        /// grid.
        /// </summary>
        private void CreateNewItem(Form activeForm)
        {
            if (activeForm is PropertyListForm)
            {
                ((PropertyListForm)activeForm).CreateProperty();
                return;
            }

            TapWatchGridBase grid = GridsOf(activeForm).FirstOrDefault();
            if (grid == null || grid.DisplayLayout.Override.AllowAddNew == AllowAddNew.No) return;
            grid.Focus();
            grid.DisplayLayout.Bands[0].AddNew();
        }

        /// <summary>
        /// The Delete tool: deletes the selected rows (or the active row) of the active form's grid,
        /// which asks first.
        /// </summary>
        private void DeleteItem()
        {
            Form activeForm = mdiManager.ActiveTab == null ? null : mdiManager.ActiveTab.Form;
            TapWatchGridBase grid = GridsOf(activeForm).FirstOrDefault();
            if (grid == null || grid.DisplayLayout.Override.AllowDelete == DefaultableBoolean.False) return;

            if (grid.Selected.Rows.Count == 0)
            {
                UltraGridRow row = grid.ActiveRow;
                if (row == null || !row.IsDataRow || row.IsTemplateAddRow) return;
                row.Selected = true;
            }
            grid.DeleteSelectedRows(true);
        }

        /// <summary>
        /// The Clear Grid Filters tool: clears the filters of the active form's grids.
        /// </summary>
        private void ClearGridFilters()
        {
            Form activeForm = mdiManager.ActiveTab == null ? null : mdiManager.ActiveTab.Form;
            foreach (TapWatchGridBase grid in GridsOf(activeForm))
            {
                grid.DisplayLayout.Bands[0].ColumnFilters.ClearAllFilters();
                grid.RaiseAllFiltersCleared();
            }
            if (activeForm is TapWatchFormBase)
                ((TapWatchFormBase)activeForm).GridFiltersCleared();
        }

        /// <summary>The grids on the form, in the order of its controls.</summary>
        private static IEnumerable<TapWatchGridBase> GridsOf(Control control)
        {
            if (control == null) yield break;
            foreach (Control child in control.Controls)
            {
                if (child is TapWatchGridBase)
                    yield return (TapWatchGridBase)child;
                else
                    foreach (TapWatchGridBase grid in GridsOf(child))
                        yield return grid;
            }
        }
    }
}
