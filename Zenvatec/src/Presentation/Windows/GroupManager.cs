/*
 * Shows a GroupManagerDataSource as a split view: a tree of its tree part on the left and, when
 * present, a read-only grid of its item part on the right. Initialize stores the settings, calls
 * getDataSource once, splits the result into two fields and subscribes to Load. The tree and grid
 * themselves are built only in the Load handler. The tree receives the same settings. The grid
 * comes from the provider catalog and is locked against editing, export, filtering and column
 * choosing.
 */
namespace Zenvatec.Presentation.Windows
{
    using Infragistics.Win.UltraWinGrid;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class GroupManager : UserControl, IPresentationControl
    {
        private IContainer components = null;

        /// <summary>
        /// Two parts of the GroupManagerDataSource, set by Initialize and read by
        /// GroupManager_Load.
        /// </summary>
        private object itemDataSource;

        private object treeDataSource;

        private SplitContainer splitContainer;

        public GroupManager(IProviderCatalog providerCatalog, PresentationBase presentation, object dataContext, string title, string key, Action updateAction, Action deleteAction, Func<object> getDataSource, bool shouldPerformFetch, object criteria)
        {
            InitializeComponent();
            Initialize(providerCatalog, presentation, dataContext, title, key, updateAction, deleteAction, getDataSource, shouldPerformFetch, criteria);
        }

        /// <summary>
        /// InitializeComponent is not called here, so splitContainer stays null for an instance
        /// built this way.
        /// </summary>
        private GroupManager()
        {
        }

        public object Criteria { get; set; }

        public object DataContext { get; set; }

        public Action DeleteAction { get; set; }

        public Func<object> GetDataSource { get; set; }

        public Icon Icon { get; set; }

        public bool IsDirty { get; private set; }

        public string Key { get; set; }

        public PresentationBase Presentation { get; private set; }

        public IProviderCatalog ProviderCatalog { get; set; }

        public bool ShouldPerformFetch { get; set; }

        public string Title { get; set; }

        public Action UpdateAction { get; set; }

        public void Initialize(IProviderCatalog providerCatalog, PresentationBase presentation, object dataContext, string title, string key,
            Action updateAction, Action deleteAction, Func<object> getDataSource, bool shouldPerformFetch, object criteria)
        {
            ProviderCatalog = providerCatalog;
            Presentation = presentation;
            DataContext = dataContext;
            Title = title;
            Key = key;
            UpdateAction = updateAction;
            DeleteAction = deleteAction;
            GetDataSource = getDataSource;
            ShouldPerformFetch = shouldPerformFetch;
            Criteria = criteria;
            // Called once, before Load fires. A null result or any other type throws
            // InvalidOperationException after the properties above are already assigned.
            object dataSource = getDataSource();
            if (dataSource is GroupManagerDataSource)
            {
                GroupManagerDataSource groupManagerDataSource = (GroupManagerDataSource)dataSource;
                treeDataSource = groupManagerDataSource.TreeDataSource;
                itemDataSource = groupManagerDataSource.ItemDataSource;
            }
            else
            {
                throw new InvalidOperationException("Resulting data source must be a GroupManagerDataSource for the current presentation component.");
            }
            this.Dock = DockStyle.Fill;
            Load += new EventHandler(GroupManager_Load);
            // With no item data source, the right panel is collapsed and GroupManager_Load adds no
            // grid.
            if (itemDataSource == null)
            {
                splitContainer.Panel2Collapsed = true;
            }
        }

        private void GroupManager_Load(object sender, EventArgs e)
        {
            // The tree receives treeDataSource where this control received its DataContext, along
            // with the same getDataSource, fetch flag and criteria.
            Tree treePresentationControl = new Tree(ProviderCatalog, Presentation, treeDataSource, Title, Key, UpdateAction, DeleteAction, GetDataSource, ShouldPerformFetch, Criteria);
            // treeDataSource must be a Node; any other type throws InvalidCastException here.
            treePresentationControl.SetRootNode((Node)treeDataSource);
            splitContainer.Panel1.Controls.Add(treePresentationControl);
            if (itemDataSource == null)
            {
                return;
            }
            // The lambda returns the captured field instead of calling GetDataSource again, so the
            // grid is bound only to the item part.
            IPresentationControl grid = ProviderCatalog.PresentationControlProvider.GetInstance(itemDataSource.GetEntityType(), DataContext, () => itemDataSource, true);
            // These flags are set after creation to make the grid read-only and to remove template
            // rows, Excel export, filtering and the column chooser.
            grid.Presentation.GridSettings.AllowAddNew = false;
            grid.Presentation.GridSettings.AllowDelete = false;
            grid.Presentation.GridSettings.AllowUpdate = false;
            grid.Presentation.AllowTemplateRowAdd = false;
            grid.Presentation.AllowExcelExport = false;
            grid.Presentation.AllowFilter = false;
            grid.Presentation.AllowGridColumnChooser = false;
            splitContainer.Panel2.Controls.Add((UserControl)grid);
            // Assumes the provider returned a Grid; otherwise the cast throws. The overrides turn
            // a cell click into a row selection, allow single-row selection with automatic drag,
            // and turn off column selection.
            Grid castGrid = (Grid)grid;
            castGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            castGrid.DisplayLayout.Override.SelectTypeRow = SelectType.SingleAutoDrag;
            castGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            castGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            //
            // splitContainer
            //
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Location = new Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Size = new Size(684, 614);
            this.splitContainer.SplitterDistance = 274;
            this.splitContainer.TabIndex = 0;
            //
            // GroupManager
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "GroupManager";
            this.Size = new Size(684, 614);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
