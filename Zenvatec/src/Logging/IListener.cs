namespace Zenvatec.Logging
{
    /// <summary>
    /// Writes the entries that the Logger lets through somewhere; Initialize attaches it.
    /// </summary>
    public interface IListener
    {
        void Initialize();
    }
}
