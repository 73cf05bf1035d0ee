using System;

namespace Zenvatec
{
    /// <summary>
    /// An object with an identity of its own, distinct from its data.
    /// </summary>
    public interface IInstance
    {
        Guid InstanceID { get; }
    }
}
