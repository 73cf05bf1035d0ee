namespace Zenvatec
{
    /// <summary>
    /// An item that a node shows, and lets rename, by its caption.
    /// </summary>
    public interface ICaption
    {
        string Caption { get; set; }
    }
}
