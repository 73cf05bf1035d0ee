// Stand-in for SQL Server Compact 3.5 over SQLite (Mono.Data.Sqlite). The command runs its text on
// SQLite and rewrites only the T-SQL that LINQ to SQL and the project's own statements send and
// SQLite cannot take.
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>A command on an .sdf file, carried by a SQLite command.</summary>
    public sealed class SqlCeCommand : DbCommand
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private const string Name = @"(?:\[[^\]]+\]|""[^""]+""|\w+)";

        private static readonly Regex Top = new Regex(@"\bSELECT\s+TOP\s*(\([^)]*\)|\d+)\s*", Options);
        private static readonly Regex OuterApplyFirst = new Regex(@"\s*OUTER\s+APPLY\s*\(\s*SELECT\s+TOP\s*\(\s*1\s*\)\s*", Options);
        private static readonly Regex From = new Regex(@"\G(?<=\s)FROM\b", Options);
        private static readonly Regex Identity = new Regex(@"CONVERT\s*\(\s*Int\s*,\s*@@IDENTITY\s*\)", Options);
        private static readonly Regex ConvertInteger = new Regex(@"\bCONVERT\s*\(\s*(?:BigInt|Int|SmallInt|TinyInt)\s*,", Options);
        private static readonly Regex IdentityColumn = new Regex(@"\b(?:Int|BigInt|SmallInt|TinyInt)\s+NOT\s+NULL\s+IDENTITY(?:\s*\(\s*\d+\s*,\s*\d+\s*\))?", Options);
        private static readonly Regex PrimaryKeyConstraint = new Regex(@",\s*CONSTRAINT\s+" + Name + @"\s+PRIMARY\s+KEY\s*\([^)]*\)", Options);
        private static readonly Regex GuidType = new Regex(@"\bUniqueIdentifier\b", Options);
        private static readonly Regex CreateIndex = new Regex(@"^\s*CREATE\s+(UNIQUE\s+)?(?:NONCLUSTERED\s+)?INDEX\s+(" + Name + @")\s+ON\s+(" + Name + ")", Options);
        private static readonly Regex AddForeignKey = new Regex(@"^\s*ALTER\s+TABLE\s+(" + Name + @")\s+ADD\s+(CONSTRAINT\s+" + Name + @"\s+FOREIGN\s+KEY\s*\(.*REFERENCES\s*(" + Name + ").*)$", Options);
        private static readonly Regex AlterColumn = new Regex(@"^\s*ALTER\s+TABLE\s+(" + Name + @")\s+ALTER\s+COLUMN\s+(" + Name + @")\s+(.+?)\s*$", Options);

        private readonly SqliteCommand inner = new SqliteCommand();
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;

        public SqlCeCommand() { }

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }
        protected override DbParameterCollection DbParameterCollection => inner.Parameters;

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (SqlCeConnection)value;
                inner.Connection = connection?.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                transaction = (SqlCeTransaction)value;
                inner.Transaction = transaction?.Inner;
            }
        }

        protected override DbParameter CreateDbParameter() => inner.CreateParameter();
        public override void Cancel() => inner.Cancel();
        public override void Prepare() { }

        public override int ExecuteNonQuery()
        {
            Match match = AddForeignKey.Match(CommandText);
            if (match.Success)
            {
                // SQLite takes foreign keys only in CREATE TABLE: the constraint joins the table's definition.
                if (Scalar("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=@p0", Unquote(match.Groups[3].Value)) is 0L)
                    throw new SqliteException("no such table: " + match.Groups[3].Value);
                ChangeTable(match.Groups[1].Value, sql => sql.Substring(0, sql.LastIndexOf(')')) + ", " + match.Groups[2].Value + ")");
                return 0;
            }
            match = AlterColumn.Match(CommandText);
            if (match.Success)
            {
                // SQLite cannot alter a column: its definition in the table's definition is replaced.
                string column = match.Groups[2].Value, definition = Rewrite(match.Groups[3].Value);
                ChangeTable(match.Groups[1].Value, sql => ReplaceColumn(sql, Unquote(column), column + " " + definition));
                return 0;
            }
            inner.CommandText = Rewrite(CommandText);
            return inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            inner.CommandText = Rewrite(CommandText);
            return inner.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            inner.CommandText = Rewrite(CommandText);
            return new SqlCeDataReader(inner.ExecuteReader(behavior));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>The T-SQL of SQL Server Compact in the form that SQLite takes.</summary>
        private static string Rewrite(string sql)
        {
            // OUTER APPLY (SELECT TOP (1) a, b FROM ...) AS [t] (a First() inside a query): SQLite has
            // no APPLY, so each [t].[a] becomes the scalar subquery (SELECT TOP (1) a FROM ...).
            for (Match apply = OuterApplyFirst.Match(sql); apply.Success; apply = OuterApplyFirst.Match(sql))
            {
                int start = apply.Index + apply.Length, close = Scan(sql, start, i => false);
                string body = sql.Substring(start, close - start);
                Match alias = Regex.Match(sql.Substring(close + 1), @"^\s*AS\s+(" + Name + ")", Options);
                int from = Scan(body, 0, i => From.IsMatch(body, i));
                string outer = sql.Substring(0, apply.Index) + sql.Substring(close + 1 + alias.Length);
                for (int column = 0; column < from; column++)
                {
                    int end = Scan(body, column, i => body[i] == ',' || i == from);
                    Match named = Regex.Match(body.Substring(column, end - column), @"^\s*(.*?)(?:\s+AS\s+(" + Name + @"))?\s*$", Options);
                    string name = named.Groups[2].Success ? named.Groups[2].Value : Regex.Match(named.Groups[1].Value, Name + "$").Value;
                    outer = outer.Replace(alias.Groups[1].Value + "." + name,
                        "(SELECT TOP (1) " + named.Groups[1].Value + " " + body.Substring(from) + ")");
                    column = end;
                }
                sql = outer;
            }
            // SELECT TOP (n) ... becomes SELECT ... LIMIT n at the end of that SELECT.
            for (Match top = Top.Match(sql); top.Success; top = Top.Match(sql))
            {
                int end = Scan(sql, top.Index + top.Length, i => false);
                sql = sql.Substring(0, top.Index) + "SELECT " + sql.Substring(top.Index + top.Length, end - top.Index - top.Length)
                    + " LIMIT " + top.Groups[1].Value + sql.Substring(end);
            }
            // The identity of the last insert on this connection.
            sql = Identity.Replace(sql, "last_insert_rowid()");
            // CONVERT(BigInt, x) becomes CAST(x AS INTEGER).
            for (Match convert = ConvertInteger.Match(sql); convert.Success; convert = ConvertInteger.Match(sql))
            {
                int end = Scan(sql, convert.Index + convert.Length, i => false);
                sql = sql.Substring(0, convert.Index) + "CAST(" + sql.Substring(convert.Index + convert.Length, end - convert.Index - convert.Length)
                    + " AS INTEGER" + sql.Substring(end);
            }
            if (Regex.IsMatch(sql, @"^\s*(CREATE|ALTER)\s+TABLE\b", Options))
            {
                // An identity column is SQLite's INTEGER PRIMARY KEY, which cannot stand beside a table primary key.
                if (IdentityColumn.IsMatch(sql))
                    sql = PrimaryKeyConstraint.Replace(IdentityColumn.Replace(sql, "INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT"), "");
                // SQL Server compares a uniqueidentifier with a string literal whatever the case of its hex digits.
                sql = GuidType.Replace(sql, "$0 COLLATE NOCASE");
            }
            // An index name is the table's own in SQL Server Compact, the whole database's in SQLite.
            return CreateIndex.Replace(sql, m => "CREATE " + m.Groups[1].Value + "INDEX [" + Unquote(m.Groups[3].Value) + "." + Unquote(m.Groups[2].Value) + "] ON " + m.Groups[3].Value);
        }

        /// <summary>
        /// The position from start, outside quotes and parentheses, where stop holds, else of the
        /// first unmatched ')', else the end.
        /// </summary>
        private static int Scan(string sql, int start, Func<int, bool> stop)
        {
            int depth = 0;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (depth == 0 && stop(i)) return i;
                if (c == '\'' || c == '[' || c == '"')
                {
                    i = sql.IndexOf(c == '[' ? ']' : c, i + 1);
                    if (i < 0) break;
                }
                else if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) return i;
            }
            return sql.Length;
        }

        /// <summary>The table definition with the definition of one column replaced.</summary>
        private static string ReplaceColumn(string tableSql, string column, string definition)
        {
            Match match = new Regex(@"[(,]\s*(\[" + Regex.Escape(column) + @"\]|""" + Regex.Escape(column) + @"""|\b" + Regex.Escape(column) + @"\b)\s", Options).Match(tableSql);
            if (!match.Success) throw new SqliteException("no such column: " + column);
            int start = match.Groups[1].Index;
            return tableSql.Substring(0, start) + definition + tableSql.Substring(Scan(tableSql, start, i => tableSql[i] == ','));
        }

        /// <summary>
        /// Changes a table's CREATE TABLE text in the schema, which SQLite allows for changes that
        /// leave the stored rows as they are (constraints, declared types). The new text is tried
        /// on a temporary table first, so that a bad one never reaches the file.
        /// </summary>
        private void ChangeTable(string table, Func<string, string> change)
        {
            string name = Unquote(table);
            var sql = Scalar("SELECT sql FROM sqlite_master WHERE type='table' AND name=@p0", name) as string;
            if (sql == null) throw new SqliteException("no such table: " + table);
            string changed = change(sql);
            string trial = "CREATE TEMP TABLE [sqlce_trial]" + changed.Substring(changed.IndexOf('('));
            Scalar(trial);
            Scalar("DROP TABLE temp.[sqlce_trial]");
            long version = (long)Scalar("PRAGMA schema_version");
            Scalar("PRAGMA writable_schema = ON");
            try
            {
                Scalar("UPDATE sqlite_master SET sql=@p0 WHERE type='table' AND name=@p1", changed, name);
                Scalar("PRAGMA schema_version = " + (version + 1));
            }
            finally
            {
                Scalar("PRAGMA writable_schema = OFF");
            }
        }

        private object Scalar(string sql, params object[] values)
        {
            using (var command = new SqliteCommand(sql, inner.Connection, inner.Transaction))
            {
                for (int i = 0; i < values.Length; i++) command.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
                return command.ExecuteScalar();
            }
        }

        private static string Unquote(string name) => name.Trim('[', ']', '"');
    }
}
