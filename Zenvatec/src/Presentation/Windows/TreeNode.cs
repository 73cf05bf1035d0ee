/*
 * Mirrors a Node model as an Infragistics tree node: construction recursively builds the child
 * subtree, and Tag reads and writes pass through to the Node's Item.
 */
using Infragistics.Win.UltraWinTree;

namespace Zenvatec.Presentation.Windows
{
	public class TreeNode : UltraTreeNode
	{
		public TreeNode(Node node)
			: this()
		{
			Node = node;
			// A null caption is shown as empty text.
			Text = (Node.Caption == null) ? string.Empty: Node.Caption;

			foreach (var child in Node.Children)
			{
				Nodes.Add(new TreeNode(child));
			}
		}

		#region Private constructors

		private TreeNode()
		{
		}

		#endregion

		#region Properties

		public Node Node { get; private set; }
		public override object Tag
		{
			get
			{
				return Node.Item;
			}
			set
			{
				Node.Item = value;
			}
		}

		#endregion
	}
}
