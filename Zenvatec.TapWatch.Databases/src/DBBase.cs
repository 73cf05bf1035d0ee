/*
 * Holds a database's name and location from ConnectionSettings. When CreateBackupCopy is set, the
 * constructor copies the database file once. Subclasses supply ConnectionString.
 */
using System;
using System.IO;
using Zenvatec.TapWatch.Databases.DataEntities;
using static Zenvatec.Utility;

namespace Zenvatec.TapWatch.Databases {
    public abstract class DBBase
	{
        private readonly String Folder, FolderPath;
        protected readonly String DBName, FullPath;

		protected DBBase(ConnectionSettings connectionSettings) {
			DBName     = connectionSettings.DBName;
			Folder     = connectionSettings.Folder;
			FolderPath = connectionSettings.FolderPath;
			FullPath   = connectionSettings.FullPath;

			if (!connectionSettings.CreateBackupCopy)
				return;

			// A non-empty FullPath is the file to copy; otherwise the path is built from
			// DataDirectory and DBName.
			if (!String.IsNullOrEmpty(FullPath)) {
				File.Copy(FullPath, FileUtilities.GetNextFileName(FullPath, "D3"));
			}
			else {
				String FilePathName = DataDirectory + "\\" + DBName;
				File.Copy(FilePathName, FileUtilities.GetNextFileName(FilePathName, "D3"));
			}
		}

		public abstract String ConnectionString { get; }

		public String DataDirectory {
			// A Folder containing ":" is taken as absolute; otherwise FolderPath is prefixed with
			// no separator added, e.g. "C:\App\" + "Data" gives "C:\App\Data".
			get { return Folder.Contains(":") ? Folder : FolderPath + Folder; }
		}

		public Uri DataDirectoryUri {
			get { return new Uri(DataDirectory); }
		}
	}
}
