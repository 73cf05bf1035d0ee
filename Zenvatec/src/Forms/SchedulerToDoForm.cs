/*
 * Shows the scheduler's pending events in a grid with cell editing and row deletion turned off,
 * inside the main MDI window. The constructor sends the grid's row, filter and layout events to
 * one handler that recounts the visible rows. Activating the window reloads the grid's data and
 * recounts as well. Both the reload and the recount are skipped while
 * Context.InitializingSiteForms is set. When a row is activated, the main toolbar's Delete tool is
 * turned off or on according to that row's status.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Zenvatec.Grids;
using Zenvatec.Properties;

namespace Zenvatec.Forms
{
    /// <summary>
    /// Window that hosts the scheduler to-do grid, keeps the status bar event count current and
    /// sets which toolbar tools are on while the window is active.
    /// </summary>
    public class SchedulerToDoForm : TapWatchFormBase
    {
        internal SchedulerToDoGrid schedulerToDoGrid;
        private System.ComponentModel.IContainer components = null;

        #region Constructor

        public SchedulerToDoForm()
        {
            // InitializeComponent has to run first because it creates schedulerToDoGrid. Without
            // it, the event subscriptions below would be made on a null field and throw.
            InitializeComponent();
            this.Activated += new EventHandler(SchedulerToDoForm_Activated);
            // Every event that can change which rows are visible is sent to RowStateChanged, so
            // the "# Events" count follows filtering, deletes, inserts and reloads.
            this.schedulerToDoGrid.AfterRowFilterChanged += new Infragistics.Win.UltraWinGrid.AfterRowFilterChangedEventHandler(this.RowStateChanged);
            this.schedulerToDoGrid.AfterRowsDeleted += new EventHandler(this.RowStateChanged);
            this.schedulerToDoGrid.AllFiltersCleared += new EventHandler<EventArgs>(this.RowStateChanged);
            this.schedulerToDoGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.RowStateChanged);
            this.schedulerToDoGrid.AfterRowInsert += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.RowStateChanged);
            this.schedulerToDoGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.RowStateChanged);
            this.schedulerToDoGrid.AfterRowActivate += new EventHandler(this.SchedulerToDoGrid_AfterRowActivate);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This form only sets up its toolbar here and adds no further checks of its own.
        /// </summary>
        public override void SecureForm()
        {
            this.InitializeToolbar();
        }

        internal override string MdiFormTitle
        {
            // ApplicationTitleCaption is passed as the format argument to the
            // ApplicationTitleScheduler resource string, so both parts of the title come from the
            // resources.
            get { return string.Format(Zenvatec.Properties.Resources.ApplicationTitleScheduler, Resources.ApplicationTitleCaption); }
        }

        internal override void InitializeToolbar()
        {
            // Toolbar tools belong to the main MDI window, so nothing is configured while this
            // form has no MDI parent.
            if (this.MdiParent != null)
            {
                Context.MainForm.ConfigureTool("Disconnect", true, true);
                Context.MainForm.ConfigureTool("Delete", true, true, "Delete Pending Events");
                Context.MainForm.ConfigureTool("Export", true, true);
                Context.MainForm.ConfigureTool("ExportCurrentToExcel", true, true, "Export To Do List");
                Context.MainForm.ConfigureTool("ClearGridFilters", true, true);
                Context.MainForm.ConfigureTool("RunAppointmentEventNext", true, true);

                Context.MainForm.ToolbarsManager.SetContextMenuUltra(this, "Context");
            }
        }

        internal override void UpdateStatusBar()
        {
            // While the site forms are starting up the status bar is left alone, so startup does
            // not flood it with updates.
            if (!Context.InitializingSiteForms)
            {
                // Only the form on the active tab writes the count, so a background tab cannot
                // overwrite another form's message.
                if (this.MdiParent.mdiManager.ActiveTab.Form is SchedulerToDoForm)
                {
                    if (schedulerToDoGrid != null)
                    {
                        if (schedulerToDoGrid.Rows != null)
                        {
                            // FilteredInRowCount counts only the rows that pass the current filter
                            // row, so with 40 rows and 12 filtered out the bar shows "# Events:
                            // 28".
                            Context.SetStatisticsMessage(string.Format("# Events: {0}", schedulerToDoGrid.Rows.FilteredInRowCount));
                        }
                    }
                }
            }
        }

        #endregion

        #region Event Handlers

        private void SchedulerToDoForm_Activated(object sender, EventArgs e)
        {
            if (!Context.InitializingSiteForms)
            {
                // The data is reloaded every time the window is activated, so the list is fresh
                // after switching tabs, except during startup.
                this.schedulerToDoGrid.SetDataSource();
                this.MarkDataSourceInitialized();
                // The count is written after the reload so it reflects the newly loaded rows
                // rather than the previous ones.
                UpdateStatusBar();
            }

            // The tab color is set even during startup, so the tab is tinted as soon as it exists.
            this.MdiParent.mdiManager.ActiveTab.Settings.TabAppearance.BackColor = Settings.Default.SchedulerToDoAndHistory;
        }

        /// <summary>
        /// The grid base class registered its own AfterRowActivate handler in its constructor,
        /// before this form subscribed. That handler therefore runs first, and
        /// Context.ActiveEntityID is already updated when this one runs.
        /// </summary>
        private void SchedulerToDoGrid_AfterRowActivate(object sender, EventArgs e)
        {
            // Delete is switched off only for rows whose status text is exactly "Completed" or
            // "Failed", and switched back on when any other row is activated while this form is
            // the active window.
            if (this.schedulerToDoGrid.ActiveRow.Cells[Columns.SchedulerToDoStatus].Text.Equals("Completed") || this.schedulerToDoGrid.ActiveRow.Cells[Columns.SchedulerToDoStatus].Text.Equals("Failed"))
            {
                // Turning Delete off checks only for an MDI parent, while turning it back on also
                // requires this form to be the active child. A form in the background can
                // therefore switch Delete off but never on.
                if (this.MdiParent != null)
                {
                    Context.MainForm.ConfigureTool("Delete", true, false);
                }
            }
            else if (this.MdiParent != null && this.MdiParent.ActiveMdiChild == this)
            {
                Context.MainForm.ConfigureTool("Delete", true, true);
            }
        }

        /// <summary>
        /// One method serves events with several delegate types because each of them passes
        /// arguments derived from EventArgs, which this signature accepts.
        /// </summary>
        private void RowStateChanged(object sender, EventArgs e)
        {
            UpdateStatusBar();
        }

        #endregion

        #region Declarations and Functions for Windows Forms

        /// <summary>
        /// The base Form disposes child controls, including the grid, through its Controls
        /// collection. This override only adds the components container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with cell editing and row deletion off, a filter row for filtering, and
        /// multi-column sorting on header click. BeginInit/EndInit and SuspendLayout/ResumeLayout
        /// bracket the settings so the grid applies them together. On the grid's first
        /// InitializeLayout, the base class may replace these settings with the user's saved layout
        /// file.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand4 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn31 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Added");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn32 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Action");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn40 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn42 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Status");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn44 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Timestamp");
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance41 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();

            this.schedulerToDoGrid = new SchedulerToDoGrid();
            ((System.ComponentModel.ISupportInitialize)(this.schedulerToDoGrid)).BeginInit();
            this.SuspendLayout();

            // schedulerToDoGrid
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            appearance19.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.schedulerToDoGrid.DisplayLayout.Appearance = appearance19;
            this.schedulerToDoGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand4);
            this.schedulerToDoGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.schedulerToDoGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance21.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance21.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance21.BorderColor = System.Drawing.SystemColors.Window;
            this.schedulerToDoGrid.DisplayLayout.GroupByBox.Appearance = appearance21;
            appearance23.ForeColor = System.Drawing.SystemColors.GrayText;
            this.schedulerToDoGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance23;
            this.schedulerToDoGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.schedulerToDoGrid.DisplayLayout.GroupByBox.Hidden = true;
            appearance24.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance24.BackColor2 = System.Drawing.SystemColors.Control;
            appearance24.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance24.ForeColor = System.Drawing.SystemColors.GrayText;
            this.schedulerToDoGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance24;
            this.schedulerToDoGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.schedulerToDoGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance25.BackColor = System.Drawing.SystemColors.Window;
            appearance25.ForeColor = System.Drawing.SystemColors.ControlText;
            this.schedulerToDoGrid.DisplayLayout.Override.ActiveCellAppearance = appearance25;
            appearance26.BackColor = System.Drawing.Color.WhiteSmoke;
            appearance26.ForeColor = System.Drawing.Color.Black;
            this.schedulerToDoGrid.DisplayLayout.Override.ActiveRowAppearance = appearance26;
            this.schedulerToDoGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.schedulerToDoGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.schedulerToDoGrid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.True;
            this.schedulerToDoGrid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.schedulerToDoGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.schedulerToDoGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.schedulerToDoGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance28.BackColor = System.Drawing.SystemColors.Window;
            this.schedulerToDoGrid.DisplayLayout.Override.CardAreaAppearance = appearance28;
            appearance29.BorderColor = System.Drawing.Color.Silver;
            appearance29.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.schedulerToDoGrid.DisplayLayout.Override.CellAppearance = appearance29;
            this.schedulerToDoGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.schedulerToDoGrid.DisplayLayout.Override.CellPadding = 0;
            this.schedulerToDoGrid.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance35.BackColor = System.Drawing.SystemColors.Control;
            appearance35.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance35.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance35.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance35.BorderColor = System.Drawing.SystemColors.Window;
            this.schedulerToDoGrid.DisplayLayout.Override.GroupByRowAppearance = appearance35;
            appearance41.TextHAlignAsString = "Left";
            this.schedulerToDoGrid.DisplayLayout.Override.HeaderAppearance = appearance41;
            this.schedulerToDoGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.schedulerToDoGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
            appearance46.BackColor = System.Drawing.SystemColors.Window;
            appearance46.BorderColor = System.Drawing.Color.Silver;
            this.schedulerToDoGrid.DisplayLayout.Override.RowAppearance = appearance46;
            this.schedulerToDoGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance11.BackColor = System.Drawing.SystemColors.ControlLight;
            this.schedulerToDoGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance11;
            this.schedulerToDoGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.schedulerToDoGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.schedulerToDoGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.schedulerToDoGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schedulerToDoGrid.Location = new System.Drawing.Point(0, 0);
            this.schedulerToDoGrid.Name = "schedulerEventHistoryGrid";
            this.schedulerToDoGrid.Size = new System.Drawing.Size(558, 264);
            this.schedulerToDoGrid.TabIndex = 0;
            this.schedulerToDoGrid.Text = "schedulerEventHistoryGrid1";

            // SchedulerToDoForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(558, 264);
            this.Controls.Add(this.schedulerToDoGrid);
            this.Name = "SchedulerToDoForm";
            this.Text = "To Do List";
            ((System.ComponentModel.ISupportInitialize)(this.schedulerToDoGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
