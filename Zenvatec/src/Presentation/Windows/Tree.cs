namespace Zenvatec.Presentation.Windows
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using ApplicationContext = Zenvatec.ApplicationContext;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinTree;

    /// <summary>
    /// Displays a hierarchy of data.
    /// </summary>
    /// <seealso cref="Infragistics.Win.UltraWinTree.UltraTree" />
    /// <seealso cref="Zenvatec.Presentation.IPresentationControl" />
    public class Tree : UltraTree, IPresentationControl
    {
        private Boolean isDirty;
        private Object criteria;
        private Object dataContext;
        private Action deleteAction;
        private Func<Object> getDataSource;
        private Icon icon;
        private bool shouldPerformFetch = false;
        private String key;
        private PresentationBase presentation;
        private IProviderCatalog providerCatalog;
        private String title;
        private Action updateAction;

        /// <summary>
        /// The context menu shown for the tree nodes.
        /// </summary>
        private readonly ContextMenuStrip contextMenuStrip = new ContextMenuStrip();

        /// <summary>
        /// Initializes a new instance of the <see cref="Tree"/> class.
        /// </summary>
        /// <param name="providerCatalog">The provider catalog.</param>
        /// <param name="presentation">The presentation.</param>
        /// <param name="dataContext">The data context.</param>
        /// <param name="title">The title.</param>
        /// <param name="key">The unique key for caching.</param>
        /// <param name="updateAction">The update action.</param>
        /// <param name="deleteAction">The delete action.</param>
        /// <param name="getDataSource">The get data source.</param>
        /// <param name="shouldPerformFetch">If true the initial data fetches automatically.</param>
        /// <param name="criteria">Custom criteria that will be available through the <see cref="IBindable.Criteria"/> property.</param>
#pragma warning disable 0169
#pragma warning disable 0649
        public Tree(IProviderCatalog providerCatalog, PresentationBase presentation, Object dataContext, String title, String key, Action updateAction, Action deleteAction, Func<Object> getDataSource, Boolean shouldPerformFetch, Object criteria)
#pragma warning restore 0169
#pragma warning restore 0649
        {
            // There is no designer setup here. All configuration and event wiring happen in
            // Initialize, so calling Initialize again duplicates every handler, and each add,
            // rename or removal then runs UpdateAction more than once.
            this.Initialize(providerCatalog, presentation, dataContext, title, key, updateAction, deleteAction, getDataSource, shouldPerformFetch, criteria);
        }

        public Boolean ShouldPerformFetch
        {
            get { return this.shouldPerformFetch; }
            set { this.shouldPerformFetch = value; }
        }

        /// <summary>
        /// Sets the root node.
        /// </summary>
        /// <param name="node">The node to use as the root node</param>
        public void SetRootNode(Node node)
        {
            // Clearing first leaves exactly one root node after the call.
            this.Nodes.Clear();

            TreeNode treeNode = new TreeNode(node);
            this.Nodes.Add(treeNode);

            // A node added to the tree's own Nodes collection is root level, so this expands the
            // new root.
            if (treeNode.IsRootLevelNode)
            {
                treeNode.Toggle();
            }
        }

        /// <summary>
        /// Occurs when a node has been added.
        /// </summary>
        public event EventHandler<TreeEventArgs> NodeAdded;

        /// <summary>
        /// Occurs when a node has been changed.
        /// </summary>
        public event EventHandler<TreeEventArgs> NodeChanged;

        /// <summary>
        /// Occurs when a node has been removed.
        /// </summary>
        public event EventHandler<TreeEventArgs> NodeRemoved;

        #region Implementation of IPresentationControl

        /// <summary>
        /// Gets or sets custom criteria that will be returned to the server in order to fetch the appropriate data.
        /// </summary>
        /// <value>The custom criteria to be used in the fetching process.</value>
        public Object Criteria
        {
            get { return this.criteria; }
            set { this.criteria = value; }
        }

        /// <summary>
        /// Gets or sets the data context associated with the bindable object instance.  If the
        /// data context is <see cref="DataContext.Current"/>, then the current edit session
        /// will be associated with this control and it is up to the user to Accept the changes
        /// when he/she is done editing.  Otherwise, the data context will be whatever this
        /// property was previously set to, unless they <see cref="Zenvatec.IDataSource.Save"/> was called.
        /// Then it will default to <see cref="DataContext.Current"/>.
        /// </summary>
        /// <value>The data context where this bindable object is going to stick around.</value>
        public Object DataContext
        {
            get { return this.dataContext; }
            set { this.dataContext = value; }
        }

        /// <summary>
        /// Gets or sets the delete action.
        /// </summary>
        /// <value>A method to call when this data needs to be deleted from persistence.</value>
        public Action DeleteAction
        {
            get { return this.deleteAction; }
            set { this.deleteAction = value; }
        }

        /// <summary>
        /// Gets or sets the method to call when the data source needs to be built.
        /// </summary>
        /// <value>A method that returns an object that can be databound.</value>
        public Func<Object> GetDataSource
        {
            get { return this.getDataSource; }
            set { this.getDataSource = value; }
        }

        /// <summary>
        /// Gets or sets the icon associated with the presentation.
        /// </summary>
        /// <value>The icon associated with the presentation.</value>
        public Icon Icon
        {
            get { return this.icon; }
            set { this.icon = value; }
        }

        /// <summary>
        /// Gets a flag indicating that the object has pending changes.
        /// </summary>
        /// <value><c>true</c> if this instance has pending changes; otherwise, <c>false</c>.</value>
        public Boolean IsDirty
        {
            get { return this.isDirty; }
            private set { this.isDirty = value; }
        }

        /// <summary>
        /// Gets or sets a unique identifier for the control used for caching.
        /// </summary>
        /// <value>The unique identifier for the control used for caching.</value>
        public String Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        /// <summary>
        /// Gets the presentation that this control was added to.
        /// </summary>
        /// <value>The presentation that this control was added to.</value>
        public PresentationBase Presentation
        {
            get { return this.presentation; }
            private set { this.presentation = value; }
        }

        /// <summary>
        /// Gets or sets provider catalog that provides the right IDataSource to use when fetching content.
        /// </summary>
        /// <value>The provider catalog.</value>
        /// <seealso cref="IProviderCatalog"/>
        public IProviderCatalog ProviderCatalog
        {
            get { return this.providerCatalog; }
            set { this.providerCatalog = value; }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public String Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        /// <summary>
        /// Gets or sets the update action.
        /// </summary>
        /// <value>A method to call when this data needs to be updated in persistence.</value>
        public Action UpdateAction
        {
            get { return this.updateAction; }
            set { this.updateAction = value; }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="providerCatalog">The provider catalog.</param>
        /// <param name="presentation">The presentation.</param>
        /// <param name="dataContext">The data context.</param>
        /// <param name="title">The title.</param>
        /// <param name="key">The unique identifier for caching.</param>
        /// <param name="updateAction">The update action.</param>
        /// <param name="deleteAction">The delete action.</param>
        /// <param name="getDataSource">The get data source.</param>
        /// <param name="shouldPerformFetch">If true the initial data fetches automatically.</param>
        /// <param name="criteria">The criteria.</param>
        public void Initialize(IProviderCatalog providerCatalog, PresentationBase presentation, Object dataContext, String title, String key, Action updateAction, Action deleteAction, Func<Object> getDataSource, Boolean shouldPerformFetch, Object criteria)
        {
            this.ProviderCatalog = providerCatalog;
            this.Presentation = presentation;
            this.DataContext = dataContext;
            this.Title = title;
            this.Key = key;
            this.UpdateAction = updateAction;
            this.DeleteAction = deleteAction;
            this.GetDataSource = getDataSource;
            this.ShouldPerformFetch = shouldPerformFetch;
            this.Criteria = criteria;

            // The tree fills its parent container.
            this.Dock = DockStyle.Fill;

            this.ContextMenuStrip = this.contextMenuStrip;
            // DragOver and DragDrop fire only when drops are allowed.
            this.AllowDrop = true;
            // The selection stays visible while focus is elsewhere, for example while dragging
            // from another control, so the hovered target remains highlighted.
            this.HideSelection = false;
            this.ViewStyle = ViewStyle.Standard;
            // Hovering during a drag expands collapsed groups, so nested groups can be reached as
            // drop targets.
            this.Override.AllowAutoDragExpand = AllowAutoDragExpand.ExpandOnDragHover;
            // The expansion indicator shows until a node is expanded and found to have no
            // children.
            this.Override.ShowExpansionIndicator = ShowExpansionIndicator.CheckOnExpand;
            // Children are kept in ascending order. DragDrop calls RefreshSort so dropped items
            // take their sorted place.
            this.Override.Sort = SortType.Ascending;

            ApplicationContext.PresentationContext.RefreshRequested += PresentationContext_RefreshRequested;

            // Each add, rename or removal raises one of the Node events, and each of those is
            // routed to UpdateAction. UpdateAction must therefore be set before any edit.
            this.AfterLabelEdit += this.Tree_AfterLabelEdit;
            this.BeforeActivate += Tree_BeforeActivate;
            this.DragDrop += this.Tree_DragDrop;
            this.DragOver += Tree_DragOver;
            this.MouseUp += this.GroupTree_MouseUp;
            this.NodeAdded += this.Tree_NodeAdded;
            this.NodeChanged += this.Tree_NodeChanged;
            this.NodeRemoved += this.Tree_NodeRemoved;
            this.contextMenuStrip.ItemClicked += this.contextMenuStrip_ItemClicked;
            this.contextMenuStrip.Opening += this.contextMenuStrip_Opening;
        }

        private static void PresentationContext_RefreshRequested(Object sender, PresentationContextRefreshRequestedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the BeforeActivate event of the Tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="Infragistics.Win.UltraWinTree.CancelableNodeEventArgs" /> instance containing the
        /// event data.
        /// </param>
        private static void Tree_BeforeActivate(Object sender, CancelableNodeEventArgs e)
        {
            // Rename and delete rights are set when a node is about to be activated, so they
            // always match the node the user is acting on. A node without a Tag can be neither
            // renamed nor deleted.
            if (e.TreeNode.Tag == null)
            {
                e.TreeNode.Override.LabelEdit = DefaultableBoolean.False;
                e.TreeNode.Override.AllowDelete = DefaultableBoolean.False;
            }
            else if (e.TreeNode.Tag is Group)
            {
                // The root group is fixed. Only nested groups may be renamed or deleted.
                if (e.TreeNode.IsRootLevelNode)
                {
                    e.TreeNode.Override.LabelEdit = DefaultableBoolean.False;
                    e.TreeNode.Override.AllowDelete = DefaultableBoolean.False;
                }
                else
                {
                    e.TreeNode.Override.LabelEdit = DefaultableBoolean.True;
                    e.TreeNode.Override.AllowDelete = DefaultableBoolean.True;
                }
            }
            else
            {
                // Any other tagged node is treated as an item: it can be removed but not renamed.
                e.TreeNode.Override.LabelEdit = DefaultableBoolean.False;
                e.TreeNode.Override.AllowDelete = DefaultableBoolean.True;
            }
        }

        /// <summary>
        /// A drop is offered only over a non-root group node, with a non-empty ArrayList as the
        /// payload.
        /// </summary>
        private static void Tree_DragOver(Object sender, DragEventArgs e)
        {
            UltraTree destinationTree = (UltraTree)sender;

            Point p = destinationTree.PointToClient(new Point(e.X, e.Y));
            UltraTreeNode destinationNode = destinationTree.GetNodeFromPoint(p);

            // GetData returns null when the payload is not an ArrayList, and such a drop is
            // refused below.
            ArrayList sourceArray = (ArrayList)e.Data.GetData(typeof(ArrayList));

            if (destinationNode == null)
            {
                e.Effect = DragDropEffects.None;
            }
            else if (destinationNode.IsRootLevelNode || !destinationNode.Tag.Implements(typeof(Group)) || sourceArray == null || sourceArray.Count == 0)
            {
                e.Effect = DragDropEffects.None;
            }
            else
            {
                // Copy, not Move: dropped objects are added under the group without being taken
                // from their source.
                e.Effect = DragDropEffects.Copy;
                // Selecting the target highlights the group under the cursor. The repaint is
                // queued rather than run inside the drag event.
                destinationNode.Selected = true;
                destinationTree.BeginInvokeIfRequired(new MethodInvoker(() => destinationTree.Refresh()));
            }
        }

        /// <summary>
        /// Menu items are dispatched on the Tag strings assigned in InitializeContextMenuStrip, and
        /// the two sets must match exactly.
        /// </summary>
        private void contextMenuStrip_ItemClicked(Object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag.ToString().Equals("Root.NewGroup"))
            {
                // ActiveNode was set by the right-click in GroupTree_MouseUp. The cast assumes
                // every node in this tree is a TreeNode.
                Node parentNode = ((TreeNode)this.ActiveNode).Node;

                // The new group gets the clicked node as its parent and inherits that parent's
                // data context before it is added to the model.
                Group group = Generator.CreateInstance<Group>();
                group.ToNestable().SetParent(parentNode.ToNestable());
                group.ToBindable().Initialize(parentNode.ToBindable().DataContext);
                group.Name = Properties.Resources.DefaultNewGroupName;

                // The model node is created first, and the visible TreeNode then wraps it.
                Node newNode = parentNode.AddNode(group);
                TreeNode newTreeNode = new TreeNode(newNode);
                this.ActiveNode.Nodes.Add(newTreeNode);
                // The label starts with the same default name as the group. BeginEdit lets the
                // user rename it at once, and Tree_AfterLabelEdit writes the result back.
                newTreeNode.Text = Properties.Resources.DefaultNewGroupName;
                newTreeNode.BeginEdit();

                this.OnNodeAdded(this, new TreeEventArgs(newTreeNode));
            }
            else if (e.ClickedItem.Tag.ToString().Equals("Group.AddItem"))
            {
                // A new item starts with a fixed literal label and is opened for editing straight
                // away.
                Node newNode = ((TreeNode)this.ActiveNode).Node.AddNode("New Item");
                TreeNode newTreeNode = new TreeNode(newNode);
                this.ActiveNode.Nodes.Add(newTreeNode);
                newTreeNode.BeginEdit();

                this.OnNodeAdded(this, new TreeEventArgs(newTreeNode));
            }
            else if (e.ClickedItem.Tag.ToString().Equals("Group.RenameGroup"))
            {
                this.ActiveNode.BeginEdit();
            }
            else if (e.ClickedItem.Tag.ToString().Equals("Group.DeleteGroup"))
            {
                DialogResult result = MessageBox.Show("Are you sure you want to remove this group?", "Confirm Group Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    UltraTreeNode node = this.ActiveNode;
                    // The node is detached from the tree first. The reference stays usable, so it
                    // can still be cast and passed to the event below.
                    node.Remove();

                    TreeNode deletedNode = (TreeNode)node;

                    // Deleting a group deletes both the link node and the group object it holds.
                    deletedNode.Node.ToBindable().Delete();
                    deletedNode.Node.Item.ToBindable().Delete();

                    // NodeRemoved is raised after the deletions, so UpdateAction sees the group
                    // already gone.
                    this.OnNodeRemoved(this, new TreeEventArgs((TreeNode)node));
                }
            }
            else if (e.ClickedItem.Tag.ToString().Equals("Item.Remove"))
            {
                DialogResult result = MessageBox.Show("Are you sure you want to remove this item?", "Confirm Item Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    UltraTreeNode node = this.ActiveNode;
                    node.Remove();

                    TreeNode deletedNode = (TreeNode)node;

                    // Removing an item deletes only its link node. The item object it refers to is
                    // not deleted.
                    deletedNode.Node.ToBindable().Delete();

                    this.OnNodeRemoved(this, new TreeEventArgs((TreeNode)node));
                }
            }
        }

        private void contextMenuStrip_Opening(Object sender, CancelEventArgs e)
        {
            // Entries are rebuilt on every opening. Without the clear they would pile up with each
            // right-click.
            this.contextMenuStrip.Items.Clear();

            if (this.SelectedNodes.Count > 0)
            {
                this.InitializeContextMenuStrip(this.SelectedNodes[0]);
            }
        }

        /// <summary>
        /// Handles the MouseUp event of the groupTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data.</param>
        private void GroupTree_MouseUp(Object sender, MouseEventArgs e)
        {
            // Right-clicking a node first makes it both active and selected, so the click handlers
            // (which use ActiveNode) and Opening (which uses SelectedNodes[0]) act on the same
            // node.
            if (e.Button == MouseButtons.Right && this.GetNodeFromPoint(e.Location) != null)
            {
                this.ActiveNode = this.GetNodeFromPoint(e.Location);
                this.ActiveNode.Selected = true;
                this.InitializeContextMenuStrip(this.ActiveNode);
                // Show raises Opening, which clears the entries and rebuilds them for the selected
                // node.
                this.contextMenuStrip.Show(this, e.Location);
            }
        }

        /// <summary>
        /// The menu depends on the node kind: the root offers New Group, a nested group offers Add,
        /// Rename and Delete, and any other node offers Remove.
        /// </summary>
        private void InitializeContextMenuStrip(UltraTreeNode node)
        {
            if (node.IsRootLevelNode)
            {
                this.contextMenuStrip.Items.Add("New Group...").Tag = "Root.NewGroup";
            }
            else if (node.Tag is Group)
            {
                this.contextMenuStrip.Items.Add("Add Item...").Tag = "Group.AddItem";
                this.contextMenuStrip.Items.Add("Rename Group...").Tag = "Group.RenameGroup";
                this.contextMenuStrip.Items.Add("Delete Group").Tag = "Group.DeleteGroup";
            }
            else
            {
                this.contextMenuStrip.Items.Add("Remove").Tag = "Item.Remove";
            }
        }

        /// <summary>
        /// Initialize always subscribes a handler to each Node event, so after construction the
        /// events are raised directly.
        /// </summary>
        private void OnNodeAdded(Object sender, TreeEventArgs e)
        {
            this.NodeAdded(sender, e);
        }

        private void OnNodeChanged(Object sender, TreeEventArgs e)
        {
            this.NodeChanged(sender, e);
        }

        private void OnNodeRemoved(Object sender, TreeEventArgs e)
        {
            this.NodeRemoved(sender, e);
        }

        /// <summary>
        /// Handles the AfterLabelEdit event of the Tree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="Infragistics.Win.UltraWinTree.NodeEventArgs" /> instance containing the
        /// event data.
        /// </param>
        private void Tree_AfterLabelEdit(Object sender, NodeEventArgs e)
        {
            ((ICaption)e.TreeNode.Tag).Caption = e.TreeNode.Text;
            // The edited text was just written to the Tag's caption, so the update triggered by
            // NodeChanged saves the new name. The Tag must implement ICaption.
            this.OnNodeChanged(this, new TreeEventArgs((TreeNode)e.TreeNode));
        }

        private void Tree_DragDrop(Object sender, DragEventArgs e)
        {
            UltraTree destinationTree = (UltraTree)sender;

            Point p = destinationTree.PointToClient(new Point(e.X, e.Y));
            UltraTreeNode destinationNode = destinationTree.GetNodeFromPoint(p);

            ArrayList sourceArray = (ArrayList)e.Data.GetData(typeof(ArrayList));

            // DragDrop relies on DragOver having refused drops on invalid targets. Each payload
            // element becomes its own child node and raises its own NodeAdded, so dropping 3
            // objects runs UpdateAction 3 times.
            foreach (Object item in sourceArray)
            {
                Node newNode = ((TreeNode)destinationNode).Node.AddNode(item);
                TreeNode newTreeNode = new TreeNode(newNode);
                destinationNode.Nodes.Add(newTreeNode);

                this.OnNodeAdded(this, new TreeEventArgs(newTreeNode));
            }

            // The target group is selected and fully expanded so the new children are visible.
            destinationNode.Selected = true;
            destinationNode.ExpandAll();

            // The repaint and re-sort are queued, so the new children move to their ascending
            // position after the drop completes.
            destinationTree.BeginInvokeIfRequired(new MethodInvoker(() =>
            {
                destinationTree.Refresh();
                destinationTree.RefreshSort();
            }));
        }

        /// <summary>
        /// Occurs when a node has been added.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeEventArgs"/> instance containing the event data.</param>
        private void Tree_NodeAdded(Object sender, TreeEventArgs e)
        {
            // UpdateAction is called without a null check, so a tree used for editing must be
            // given one.
            this.UpdateAction();
        }

        /// <summary>
        /// Occurs when a node has been changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeEventArgs"/> instance containing the event data.</param>
        private void Tree_NodeChanged(Object sender, TreeEventArgs e)
        {
            this.UpdateAction();
        }

        /// <summary>
        /// Occurs when a node has been removed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeEventArgs"/> instance containing the event data.</param>
        private void Tree_NodeRemoved(Object sender, TreeEventArgs e)
        {
            this.UpdateAction();
        }

        #endregion
    }
}
