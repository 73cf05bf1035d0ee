using System;
using System.Collections.Generic;

namespace Zenvatec
{
    /// <summary>
    /// A plain list of entities (or of presentation items).
    /// </summary>
    [Serializable]
    public class EntityList<T> : List<T>
    {
    }
}
