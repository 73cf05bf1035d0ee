namespace Zenvatec
{
    /// <summary>
    /// An object whose events are watched by a proxy observer.
    /// </summary>
    public interface IObservable
    {
        IProxyObserver Observer { get; set; }
    }
}
