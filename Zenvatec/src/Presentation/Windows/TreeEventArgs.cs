/*
 * Carries one TreeNode as event data for tree-related event handlers.
 */
using System;

namespace Zenvatec.Presentation.Windows
{
	public class TreeEventArgs : EventArgs
	{
		public TreeEventArgs(TreeNode treeNode)
		{
			TreeNode = treeNode;
		}

		public TreeNode TreeNode { get; private set; }
	}
}
