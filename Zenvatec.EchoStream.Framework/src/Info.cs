using System.Reflection;

namespace Zenvatec.EchoStream.Framework {
    // Static Properties
    public static class Info {
        // Use this when saving to a Stream.  Since different version of the assembly can be released, the version information is stripped off here.
        public static string ClassName(System.Type t) { return t.Name; }

        public static string Version { get { return libraryInfo.Version.ToString(); } }
        public static string Name { get { return libraryInfo.Name; } }
        /// <summary>
        /// Read on every access, so Version and Name always describe the assembly that holds this
        /// class.
        /// </summary>
        private static AssemblyName libraryInfo { get { return Assembly.GetExecutingAssembly().GetName(); } }
    }
}
