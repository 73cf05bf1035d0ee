// Stand-in for SQL Server Compact 3.5 over SQLite (Mono.Data.Sqlite): the .sdf file of the
// Data Source is a SQLite database file.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>A connection to an .sdf file, carried by a SQLite connection to that file.</summary>
    public sealed class SqlCeConnection : DbConnection
    {
        private string connectionString = "";

        public SqlCeConnection() { }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner { get; private set; }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? "";
                Inner?.Dispose();
                Inner = new SqliteConnection(SqliteConnectionString(connectionString, true));
            }
        }

        public override string DataSource => FilePath(connectionString);
        public override string Database => "";
        public override string ServerVersion => "3.5.8080.0";
        public override ConnectionState State => Inner == null ? ConnectionState.Closed : Inner.State;

        /// <summary>Opens the file; like SQL Server Compact it fails when the file does not exist.</summary>
        public override void Open()
        {
            Inner.Open();
            // SQL Server Compact enforces foreign keys; SQLite only when asked on each connection.
            using (var command = Inner.CreateCommand())
            {
                command.CommandText = "PRAGMA foreign_keys = ON";
                command.ExecuteNonQuery();
            }
        }

        public override void Close() => Inner?.Close();

        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // SQLite offers deferred (ReadCommitted) and immediate (Serializable) transactions.
            var level = isolationLevel == IsolationLevel.Serializable ? IsolationLevel.Serializable : IsolationLevel.ReadCommitted;
            return new SqlCeTransaction(this, Inner.BeginTransaction(level));
        }

        protected override DbCommand CreateDbCommand() => new SqlCeCommand { Connection = this };

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>The .sdf path in a SQL Server Compact connection string (its Data Source).</summary>
        internal static string FilePath(string ceConnectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = ceConnectionString };
            object path;
            return builder.TryGetValue("Data Source", out path) || builder.TryGetValue("DataSource", out path) ? (string)path : "";
        }

        /// <summary>
        /// The SQLite connection string for a SQL Server Compact one. Options of SQL Server Compact
        /// (Max Database Size, Locale Identifier, ...) have no SQLite counterpart and are dropped.
        /// GUIDs are kept as text so that T-SQL literals such as ID='263C70EB-...' compare with them.
        /// </summary>
        internal static string SqliteConnectionString(string ceConnectionString, bool failIfMissing)
        {
            return new SqliteConnectionStringBuilder
            {
                DataSource = FilePath(ceConnectionString),
                BinaryGUID = false,
                FailIfMissing = failIfMissing
            }.ToString();
        }
    }
}
