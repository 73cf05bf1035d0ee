namespace Zenvatec.Proxy
{
    /// <summary>
    /// Intercepts each call on a generated entity; the Generator runs it for every call through
    /// Castle DynamicProxy.
    /// </summary>
    public interface IInterceptor
    {
        object Intercept(IInvocation invocation, params object[] args);
    }
}
