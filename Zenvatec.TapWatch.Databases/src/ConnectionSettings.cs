using System;

namespace Zenvatec.TapWatch.Databases
{
    /// <summary>
    /// Where a cache database lives and how it is reached: a compact file named DBName in
    /// FolderPath + Folder (or FullPath), or a SQL Server connection string when UseSqlServer is
    /// set.
    /// </summary>
    public class ConnectionSettings : ICloneable
    {
        public string DBName { get; set; }
        public string Folder { get; set; }
        public string FolderPath { get; set; }
        public string FullPath { get; set; }
        public bool CreateBackupCopy { get; set; }
        public bool UseSqlServer { get; set; }
        public string SqlServerConnectionString { get; set; }
        public int SqlCommandTimeoutSecs { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
