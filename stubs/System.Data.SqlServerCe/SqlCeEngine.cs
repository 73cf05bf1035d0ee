// Stand-in for SQL Server Compact 3.5 over SQLite (Mono.Data.Sqlite): creates, compacts and
// repairs the SQLite file that stands for an .sdf file.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>How Repair treats corrupted rows.</summary>
    public enum RepairOption
    {
        DeleteCorruptedRows,
        RecoverCorruptedRows,
        RecoverAllPossibleRows
    }

    /// <summary>Database-wide work on the file of a connection string.</summary>
    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>Creates the empty database file; fails when the file exists.</summary>
        public void CreateDatabase()
        {
            string path = SqlCeConnection.FilePath(connectionString);
            if (File.Exists(path)) throw new IOException("The database file already exists: " + path);
            using (var connection = new SqliteConnection(SqlCeConnection.SqliteConnectionString(connectionString, false)))
            {
                connection.Open();
                Execute(connection, "PRAGMA user_version = 0");     // writes the file's header
            }
        }

        /// <summary>
        /// Compacts the database into the file of destConnectionString (VACUUM INTO), or in place
        /// when it is empty (VACUUM).
        /// </summary>
        public void Compact(string destConnectionString)
        {
            using (var connection = Open())
            {
                if (string.IsNullOrEmpty(destConnectionString)) Execute(connection, "VACUUM");
                else Execute(connection, "VACUUM INTO @p0", SqlCeConnection.FilePath(destConnectionString));
            }
        }

        /// <summary>
        /// Checks the database (PRAGMA integrity_check) and writes a rebuilt copy of it to the file
        /// of connectionString, or over this one when it is empty or names this file. SQLite cannot
        /// salvage rows from a damaged file: a failed check throws, whatever the option.
        /// </summary>
        public void Repair(string connectionString, RepairOption options)
        {
            string source = SqlCeConnection.FilePath(this.connectionString);
            string target = string.IsNullOrEmpty(connectionString) ? source : SqlCeConnection.FilePath(connectionString);
            string copy = target + ".repair";
            File.Delete(copy);
            using (var connection = Open())
            {
                var check = (string)Execute(connection, "PRAGMA integrity_check");
                if (check != "ok") throw new SqliteException("The database file is corrupted: " + check);
                Execute(connection, "VACUUM INTO @p0", copy);
            }
            File.Copy(copy, target, true);
            File.Delete(copy);
        }

        public void Dispose() { }

        private SqliteConnection Open()
        {
            var connection = new SqliteConnection(SqlCeConnection.SqliteConnectionString(connectionString, true));
            connection.Open();
            return connection;
        }

        private static object Execute(SqliteConnection connection, string sql, string value = null)
        {
            using (var command = new SqliteCommand(sql, connection))
            {
                if (value != null) command.Parameters.Add(new SqliteParameter("@p0", value));
                return command.ExecuteScalar();
            }
        }
    }
}
