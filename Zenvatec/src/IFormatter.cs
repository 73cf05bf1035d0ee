namespace Zenvatec
{
    /// <summary>
    /// Formats an item as text.
    /// </summary>
    public interface IFormatter<T>
    {
        string Format(T item);
    }
}
