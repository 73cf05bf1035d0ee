using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zenvatec
{
    /// <summary>
    /// A read-only view of a list of entities (or of presentation items).
    /// </summary>
    [Serializable]
    public class EntityReadOnlyList<T> : ReadOnlyCollection<T>
    {
        public EntityReadOnlyList(IList<T> list) : base(list)
        {
        }
    }
}
