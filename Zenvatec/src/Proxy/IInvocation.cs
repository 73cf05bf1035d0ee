using System.Reflection;

namespace Zenvatec.Proxy
{
    /// <summary>
    /// One intercepted call: the generated entity, the method called and, for a getter or setter,
    /// its property.
    /// </summary>
    public interface IInvocation
    {
        MethodInfo Method { get; }

        /// <summary>
        /// The property whose getter or setter is called; null for any other method.
        /// </summary>
        PropertyInfo PropertyInfo { get; }

        object Proxy { get; }

        /// <summary>
        /// Runs the intercepted member with the given arguments and returns its result.
        /// </summary>
        object Proceed(params object[] args);
    }
}
