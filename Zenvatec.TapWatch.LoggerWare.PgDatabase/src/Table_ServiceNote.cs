/*
 * Maps free-text service notes to a table keyed by GUID, using the same row conventions as the
 * other tables. Values are read by position and written by named parameters, and NULL stands for
 * an empty ID or empty content. ServiceNotes only creates the table, and notes link to no other
 * rows.
 */
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public class ServiceNote : IPgRow {

        #region Public Fields

        public Guid ID;
        public string Content;
        public DateTime Modified { get; internal set; }

        #endregion

        #region Methods

        public ServiceNote() : base() { //DB record constructor
            ID = Guid.Empty;
        }

        #region schema getters and helpers
        public string TableName {
            get { return GetType().Name; }
        }
        public string IdName {
            get { return Columns.ID.ToString(); }
        }
        /// <summary>
        /// Empty, because a service note refers to no other table.
        /// </summary>
        public string[] ForeignIdNames {
            get { return new string[] { }; }
        }
        public string[] ColumnNames {
            get { return Enum.GetNames(typeof(Columns)); }
        }
        public string[] ReadOnlyColumnNames {
            get { return Enum.GetNames(typeof(ReadOnlyColumns)); }
        }
        private enum Columns {
            ID,
            Content
        }
        private enum ReadOnlyColumns {
            /// <summary>
            /// Set to 2 so that Modified follows ID and Content at reader ordinal 2.
            /// </summary>
            Modified = 2
        }
        #endregion

        #region basic ops 
        public NpgsqlParameter IdParameter {
            get { return new NpgsqlParameter(Columns.ID.ToString(), DbType.Guid); }
        }
        public NpgsqlParameter[] ColumnParameters {
            get {
                List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();
                parameters.Add(IdParameter);
                parameters.Add(new NpgsqlParameter(Columns.Content.ToString(), DbType.String));
                return parameters.ToArray();
            }
        }
        #endregion

        #region convserion to/from NpgsqlReader
        /// <summary>
        /// Sets only a fresh ID. Content stays null and is stored as NULL, which the column allows.
        /// </summary>
        public void Defaults() {
            ID = Guid.NewGuid();
        }

        /// <summary>
        /// Reads ordinal 0 as ID, 1 as Content and 2 as Modified. A NULL ID becomes Guid.Empty and
        /// NULL content becomes null.
        /// </summary>
        public void Initialize(NpgsqlDataReader row) {
            ID = row.IsDBNull(0) ? Guid.Empty : row.GetGuid(0);
            Content = row.IsDBNull(1) ? null : row.GetString(1);
            Modified = row.IsDBNull(2) ? DateTime.MinValue : row.GetDateTime(2);
        }

        public void Fill(NpgsqlParameterCollection parameters) {
            parameters[Columns.ID.ToString()].Value = (ID == Guid.Empty ? DBNull.Value : (object)ID);
            // Empty content is stored as NULL and later reads back as null.
            parameters[Columns.Content.ToString()].Value = (string.IsNullOrEmpty(Content) ? DBNull.Value : (object)Content);
        }
        #endregion

        #region db query helpers
        /// <summary>
        /// Returns the first row of the properties table, or the type's default when that table is
        /// empty.
        /// </summary>
        public TapWatchProperty TapWatchProperty {
            get { return PgTables.TapWatchProperties.FirstOrDefault(); }
        }
        #endregion
        #endregion
    }

    public class ServiceNotes : PgTable<ServiceNote, Guid> {

        #region Methods

        public ServiceNotes() : base() {
        }

        #region SchemaCheck
        /// <summary>
        /// Content is the only nullable column. Modified gets the server time when a row is
        /// inserted.
        /// </summary>
        public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction) {
            if (version < SchemaVersions.InitialVersion) {
                new NpgsqlCommand(@"CREATE TABLE ServiceNote (
                                      ID UUID NOT NULL PRIMARY KEY,
                                      Modified TIMESTAMP NOT NULL DEFAULT now(),
                                      Content TEXT NULL);", committer, xaction).ExecuteNonQuery();
            }
            //No version changes as yet
        }
        #endregion
        #endregion
    }
}
