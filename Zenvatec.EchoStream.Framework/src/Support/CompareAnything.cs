/*
 * Orders values by their ToString text using culture-sensitive string.Compare, so 10 sorts before
 * 9.
 */
using System.Collections.Generic;

namespace Zenvatec.EchoStream.Framework.Support {
    public class CompareAnything<T> : IComparer<T> {    // This is lazy.
        public int Compare(T x, T y) { return string.Compare(x.ToString(), y.ToString()); }
    }
}
