using System;
using System.IO;
using System.Linq;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    /// <summary>
    /// The program's own database files, beside the program.
    /// </summary>
    public static class DataEntityResources
    {
        /// <summary>
        /// When a database file under the program's folder was last written (UTC); the earliest
        /// time when there is none.
        /// </summary>
        public static DateTime GetLastDatabaseUpdate(string rootDirectory)
        {
            if (string.IsNullOrEmpty(rootDirectory) || !Directory.Exists(rootDirectory)) return DateTime.MinValue;
            return Directory.EnumerateFiles(rootDirectory, "*.sdf", SearchOption.AllDirectories).Select(File.GetLastWriteTimeUtc).DefaultIfEmpty(DateTime.MinValue).Max();
        }
    }
}
