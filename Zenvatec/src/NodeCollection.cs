namespace Zenvatec
{
    /// <summary>
    /// The children of a node.
    /// </summary>
    public class NodeCollection : EntityCollection<Node>
    {
    }
}
