// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinTree): the tree over a
// TreeView, its nodes over TreeNodes, with label editing, activation and sorting as the nodes' and the
// tree's Override settings ask.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    public enum AllowAutoDragExpand { Default, Never, ExpandOnDragHover }

    public enum ShowExpansionIndicator { Default, Always, Never, CheckOnExpand }

    public enum SortType { Default, None, Ascending, Descending }

    public enum ViewStyle { Default, Standard, Grid }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node) { TreeNode = node; }

        public UltraTreeNode TreeNode { get; private set; }
    }

    public class CancelableNodeEventArgs : System.ComponentModel.CancelEventArgs
    {
        public CancelableNodeEventArgs(UltraTreeNode node) { TreeNode = node; }

        public UltraTreeNode TreeNode { get; private set; }
    }

    /// <summary>
    /// Settings of the tree or of one node. LabelEdit False keeps a node's label from being edited
    /// (on either); Sort orders the tree's nodes; ExpandOnDragHover expands a node that a drag
    /// hovers over. AllowDelete and ShowExpansionIndicator are kept only.
    /// </summary>
    public class Override
    {
        internal Action SortChanged;
        private SortType sort;

        public AllowAutoDragExpand AllowAutoDragExpand { get; set; }

        public DefaultableBoolean AllowDelete { get; set; }

        public DefaultableBoolean LabelEdit { get; set; }

        public ShowExpansionIndicator ShowExpansionIndicator { get; set; }

        public SortType Sort
        {
            get { return sort; }
            set { sort = value; SortChanged?.Invoke(); }
        }
    }

    public class UltraTreeNode : System.Windows.Forms.TreeNode
    {
        public UltraTreeNode()
        {
            Override = new Override();
        }

        public bool IsRootLevelNode
        {
            get { return Parent == null; }
        }

        public Override Override { get; private set; }

        public bool Selected
        {
            get { return IsSelected; }
            set
            {
                if (value && TreeView != null)
                {
                    TreeView.SelectedNode = this;
                }
            }
        }

        /// <summary>
        /// The node's object; a derived node may keep it elsewhere.
        /// </summary>
        public new virtual object Tag
        {
            get { return base.Tag; }
            set { base.Tag = value; }
        }
    }

    public class UltraTree : TreeView
    {
        public UltraTree()
        {
            Override = new Override();
            Override.SortChanged = () => Sorted = Override.Sort == SortType.Ascending;
            LabelEdit = true;
        }

        /// <summary>
        /// Raised when a node's label was edited, after the node took the new text.
        /// </summary>
        public new event EventHandler<NodeEventArgs> AfterLabelEdit;

        /// <summary>
        /// Raised before a node becomes the active one; cancelling keeps the one before.
        /// </summary>
        public event EventHandler<CancelableNodeEventArgs> BeforeActivate;

        public UltraTreeNode ActiveNode
        {
            get { return SelectedNode as UltraTreeNode; }
            set { SelectedNode = value; }
        }

        public Override Override { get; private set; }

        public List<UltraTreeNode> SelectedNodes
        {
            get
            {
                var nodes = new List<UltraTreeNode>();
                if (ActiveNode != null)
                {
                    nodes.Add(ActiveNode);
                }
                return nodes;
            }
        }

        public ViewStyle ViewStyle { get; set; }

        public UltraTreeNode GetNodeFromPoint(Point point)
        {
            return GetNodeAt(point) as UltraTreeNode;
        }

        public void RefreshSort()
        {
            if (Override.Sort == SortType.Ascending)
            {
                Sort();
            }
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            var node = e.Node as UltraTreeNode;
            if (!e.CancelEdit && e.Label != null && node != null)
            {
                node.Text = e.Label;
                AfterLabelEdit?.Invoke(this, new NodeEventArgs(node));
            }
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            var node = e.Node as UltraTreeNode;
            if (Override.LabelEdit == DefaultableBoolean.False || (node != null && node.Override.LabelEdit == DefaultableBoolean.False))
            {
                e.CancelEdit = true;
            }
            base.OnBeforeLabelEdit(e);
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            var node = e.Node as UltraTreeNode;
            if (!e.Cancel && node != null && BeforeActivate != null)
            {
                var args = new CancelableNodeEventArgs(node);
                BeforeActivate(this, args);
                e.Cancel = args.Cancel;
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            if (Override.AllowAutoDragExpand == AllowAutoDragExpand.ExpandOnDragHover)
            {
                System.Windows.Forms.TreeNode node = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
                if (node != null)
                {
                    node.Expand();
                }
            }
        }
    }
}
