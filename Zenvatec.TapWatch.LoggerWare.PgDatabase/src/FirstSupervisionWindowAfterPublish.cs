/*
 * Keeps one stored yes/no flag: the flag is set when the FirstSupervisionWindowAfterPublish table
 * holds at least one row and clear when it holds none. The row class maps a table row to and from
 * Npgsql. ID is written by the application and Modified is filled by the database default. The
 * table class builds set, test and clear on the generic PgTable operations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using NpgsqlTypes;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public class FirstSupervisionWindowAfterPublish : IPgRow {
        /// <summary>
        /// The enum values double as reader ordinals: ID is column 0 and Modified column 1,
        /// matching Initialize and the CREATE TABLE order.
        /// </summary>
        enum Columns {
            ID = 0
        }
        /// <summary>
        /// Modified is listed as read-only, so it is read back but never filled from this object;
        /// the database default now() stamps it on insert.
        /// </summary>
        enum ReadOnlyColumns {
            Modified = 1
        }

        public Guid ID;
        public DateTime Modified { get; internal set; }

        public FirstSupervisionWindowAfterPublish() {
            this.ID = Guid.Empty;
        }

        public string TableName { get { return this.GetType().Name; } }
        public string IdName { get { return ((FirstSupervisionWindowAfterPublish.Columns.ID)).ToString(); } }
        public string[] ForeignIdNames {
            get {
                string[] columns = { };
                return columns;
            }
        }
        private string foreignIdName { get { return this.TableName + this.IdName; } }
        public string[] ColumnNames { get { return Enum.GetNames(typeof(FirstSupervisionWindowAfterPublish.Columns)); } }
        public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof(FirstSupervisionWindowAfterPublish.ReadOnlyColumns)); } }
        public NpgsqlParameter IdParameter { get { return new NpgsqlParameter((FirstSupervisionWindowAfterPublish.Columns.ID).ToString(), DbType.Guid); } }
        public NpgsqlParameter[] ColumnParameters {
            get {
                var columns = new List<NpgsqlParameter>();
                columns.Add(this.IdParameter);
                return columns.ToArray();
            }
        }
        public void Defaults() {
            this.ID = Guid.NewGuid();
        }
        public void Initialize(NpgsqlDataReader row) {
            this.ID = row.IsDBNull(0) ? Guid.Empty : row.GetGuid(0);
            this.Modified = row.IsDBNull(1) ? DateTime.MinValue : row.GetDateTime(1);
        }
        /// <summary>
        /// An empty ID is sent as SQL NULL, which the NOT NULL primary key does not accept, so the
        /// row needs a non-empty ID, such as one from Defaults, before it is written.
        /// </summary>
        public void Fill(NpgsqlParameterCollection parameters) {
            parameters[(FirstSupervisionWindowAfterPublish.Columns.ID).ToString()].Value =
                this.ID == Guid.Empty ? DBNull.Value : (object)this.ID;
        }
    }

    public class FirstSupervisionWindowAfterPublishes : PgTable<FirstSupervisionWindowAfterPublish, Guid> {
        public FirstSupervisionWindowAfterPublishes() : base() {}
        /// <summary>
        /// Only the row count decides the flag; no row contents are read.
        /// </summary>
        public bool GetFlag() {
            return (Count <= 0 ? false : true);
        }
        /// <summary>
        /// Deleting first keeps the table at one row however often the flag is set, and
        /// CommitChanges then writes the pending changes.
        /// </summary>
        public void SetFlag() {
            DeleteAllRows(); // Let's make sure the only row is in there
            Add(New());
            CommitChanges();
        }
        public void ClearFlag() {
            DeleteAllRows(true);
        }
        /// <summary>
        /// Creates the table only for databases older than Version1; later versions leave it as it
        /// is.
        /// </summary>
        public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer,
          NpgsqlTransaction xaction) {
            if(version < SchemaVersions.Version1) {
                new NpgsqlCommand("CREATE TABLE FirstSupervisionWindowAfterPublish (\r\n" +
                  "                                        ID UUID NOT NULL PRIMARY KEY,\r\n" +
                  "                                        Modified TIMESTAMP NOT NULL DEFAULT now());",
                  committer, xaction).ExecuteNonQuery();
            }
        }
    }
}
