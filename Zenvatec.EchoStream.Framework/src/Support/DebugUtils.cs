using System.Diagnostics;

namespace Zenvatec.EchoStream.Framework.Support {
    internal static class DebugUtils {
        /// <summary>
        /// Unless DEBUG is defined, calls are removed entirely, including evaluation of their
        /// arguments.
        /// </summary>
        [Conditional("DEBUG")]
        public static void WriteLine(string name, string notes, params object[] args) {
            // This gets called for every message!
        }
    }
}
