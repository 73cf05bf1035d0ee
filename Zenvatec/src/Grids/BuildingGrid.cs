/*
 * Shows the buildings table in an editable grid that hosts the building list and ties it to the
 * units window. The constructor hooks five grid events to the handlers below. SetDataSource binds
 * a fresh BuildingsDataSource between the base class's pre- and post-binding steps.
 * OnInitializeLayout sets up filtering, sorting, field limits and the role-based edit rights. The
 * handlers then validate and prefill new rows, confirm deletes, and turn a double-click on a
 * building into a filtered view of its units.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Zenvatec.Forms;
using Zenvatec.Properties;
using Zenvatec.Security;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Grids
{
    class BuildingGrid : TapWatchGridBase
    {
        #region Constructors

        /// <summary>
        /// Each subscription lasts for the life of this instance, so every later row event of these
        /// five kinds reaches the matching handler below.
        /// </summary>
        public BuildingGrid()
        {
            DoubleClickRow += Grid_DoubleClickRow;
            InitializeRow += BuildingGrid_InitializeRow;
            AfterRowInsert += BuildingGrid_AfterRowInsert;
            AfterRowActivate += BuildingGrid_AfterRowActivate;
            BeforeRowUpdate += BuildingGrid_BeforeRowUpdate;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Widths come from application settings, and both columns are looked up by key in band 0,
        /// so that band must already hold them when this runs.
        /// </summary>
        public override void SetInitialSettings()
        {
            DisplayLayout.Bands[0].Columns[Columns.BuildingsBuildingName].Width = Settings.Default.ColumnWidthLarge;
            DisplayLayout.Bands[0].Columns[Columns.BuildingsNumberOfUnits].Width = Settings.Default.ColumnWidthSmall;
        }

        /// <summary>
        /// The new source is assigned between the base preparation and PostSetDataSource, so both
        /// base steps run around every rebind.
        /// </summary>
        public override void SetDataSource()
        {
            base.SetDataSource();

            DataSource = new Zenvatec.DataSources.BuildingsDataSource();

            PostSetDataSource();
        }

        /// <summary>
        /// The built-in delete prompt is turned off in favour of one custom prompt whose default
        /// button is No. The deletion reaches the base handler only on Yes; any other answer
        /// cancels it.
        /// </summary>
        protected override void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
        {
            e.DisplayPromptMsg = false;

            if (TopMostMessageBox.Show("Are you sure you want to delete this building and all its associated units?", "Confirm Action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                base.OnBeforeRowsDeleted(e);
            }
            else
            {
                e.Cancel = true;
            }
        }

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout(e);

            this.DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
            DisplayLayout.GroupByBox.Hidden = true;
            DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            DisplayLayout.Override.FilterUIType = FilterUIType.FilterRow;
            DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti; // Allows user to hold down shift to sort on multiple columns.
            DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            DisplayLayout.Override.RowSizing = RowSizing.AutoFree;
            DisplayLayout.Bands[0].Columns[Columns.BuildingsNotes].CellMultiLine = Infragistics.Win.DefaultableBoolean.True;

            // Buildings.NumberOfUnits is a locally-calculated field counting Units.UnitID entries by Unit.BuildingName.
            DisplayLayout.Bands[0].Columns[Columns.BuildingsNumberOfUnits].TabStop = false;
            
            // Ensure all fields are bound to database limitations.
            DisplayLayout.Bands[0].Columns[Columns.BuildingsBuildingName].MaxLength = ColumnLength.BuildingGrid.Name;
            DisplayLayout.Bands[0].Columns[Columns.BuildingsNotes].MaxLength = ColumnLength.BuildingGrid.Comments;
            // The unit count is derived, so it is kept out of tab order and shown read-only.
            DisplayLayout.Bands[0].Columns[Columns.BuildingsNumberOfUnits].CellActivation = Activation.NoEdit;

            // Only roles above ViewOnly may add, edit or delete; the add row is placed at the
            // bottom as a template. Every other role gets a fully read-only grid.
            if (SecurityClient.IsGreaterThan(Role.ViewOnly))
            {
                DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
                DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
                DisplayLayout.Override.AllowAddNew = AllowAddNew.TemplateOnBottom;
            }
            else
            {
                DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
                DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
                DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            }
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// A blank displayed name cancels the commit, so the row stays in edit mode until a name is
        /// typed.
        /// </summary>
        private static void BuildingGrid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
        {
            if (String.IsNullOrEmpty(e.Row.Cells[Columns.BuildingsBuildingName].Text))
            {
                TopMostMessageBox.Show("Building Name is required.");
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Auto-sizing each row as it is set up lets multi-line Notes show in full, which the
        /// AutoFree row sizing allows.
        /// </summary>
        private static void BuildingGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            e.Row.PerformAutoSize();
        }

        /// <summary>
        /// Moving onto the template add row puts the cursor straight in the name cell, so typing
        /// begins at once.
        /// </summary>
        private void BuildingGrid_AfterRowActivate(object sender, EventArgs e)
        {
            // Guarantee editing when navigating to the add row.
            if (ActiveRow.IsTemplateAddRow)
            {
                ActiveRow.Cells[Columns.BuildingsBuildingName].Activate();
            }
        }

        /// <summary>
        /// After a row is inserted, the name cell gets focus and the new last row is prefilled from
        /// the row just above it. For example, if that name is "12" the new row gets 13; if it is
        /// "North" it gets "North" again.
        /// </summary>
        private void BuildingGrid_AfterRowInsert(object sender, RowEventArgs e)
        {
            if (ActiveRow.IsAddRow)
            {
                ActiveCell = e.Row.Cells[Columns.BuildingsBuildingName];
            }

            /*
             * This section is responsible for handling building names that are numeric.
             * If the last row added has a numeric name, increment and use for the new row.
             */
            
            if ((Rows.Count > 1))
            {
                // Rows.Count - 2 is the row before the new one, which the Count > 1 check
                // guarantees exists.
                string lastBuilding = (string)Rows[Rows.Count - 2].Cells[Columns.BuildingsBuildingName].Value;
                int x;

                int.TryParse(lastBuilding, out x);

                if (Int32.TryParse(lastBuilding, out x))
                {
                    Rows[(Rows.Count - 1)].Cells[Columns.BuildingsBuildingName].Value = x + 1;
                }
                else
                {
                    Rows[(Rows.Count - 1)].Cells[Columns.BuildingsBuildingName].Value = lastBuilding;
                }
            }
        }

        /// <summary>
        /// Double-clicking a saved building looks through the MDI sibling windows of this grid's
        /// form. Each UnitsForm found is brought forward, its filters are cleared, it is filtered
        /// to units whose building name equals this one, and its statistics are refreshed.
        /// </summary>
        private void Grid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            if (!e.Row.IsAddRow)
            {
                string building = (string)e.Row.Cells[Columns.BuildingsBuildingName].Value;

                Form buildingForm = this.FindForm();

                if (buildingForm != null)
                {
                    foreach (Form childForm in buildingForm.MdiParent.MdiChildren)
                    {
                        if (childForm.GetType() == typeof(UnitsForm))
                        {
                            UnitsForm unitsForm = (UnitsForm)childForm;
                            unitsForm.Activate();
                            unitsForm.unitGrid.DisplayLayout.Bands[0].ColumnFilters.ClearAllFilters();
                            unitsForm.unitGrid.DisplayLayout.Bands[0].ColumnFilters[Columns.UnitsBuildingName].FilterConditions.Add(FilterComparisionOperator.Equals, building);
                            unitsForm.UpdateStatistics();
                        }
                    }
                }
            }
        }

        #endregion
    }
}
