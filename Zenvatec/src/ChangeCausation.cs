namespace Zenvatec
{
    /// <summary>
    /// What a <see cref="Change"/> records.
    /// </summary>
    public enum ChangeCausation
    {
        ObjectModified,
        ItemAdded,
        ItemRemoved,
        ItemsCleared
    }
}
