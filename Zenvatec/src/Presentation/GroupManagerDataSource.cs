namespace Zenvatec.Presentation
{
    /// <summary>
    /// What a GroupManager shows: the root node of its group tree, and the items that can be dragged
    /// into the groups (null for none).
    /// </summary>
    public class GroupManagerDataSource
    {
        public GroupManagerDataSource(Node treeDataSource, object itemDataSource)
        {
            TreeDataSource = treeDataSource;
            ItemDataSource = itemDataSource;
        }

        public object ItemDataSource { get; private set; }

        public Node TreeDataSource { get; private set; }
    }
}
