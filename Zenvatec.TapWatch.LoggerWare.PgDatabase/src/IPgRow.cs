/*
 * Defines what a PostgreSQL row type exposes: its table, id, foreign-id, column and read-only
 * column names, Npgsql parameters for the id and columns, and methods to set defaults, initialize
 * from a data reader and fill a parameter collection.
 */
using Npgsql;
using System;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public interface IPgRow {
        String       TableName           { get; }
        String       IdName              { get; }
        String[]     ForeignIdNames      { get; }
        String[]     ColumnNames         { get; }
        String[]     ReadOnlyColumnNames { get; }
        NpgsqlParameter       IdParameter { get; }
        NpgsqlParameter[] ColumnParameters { get; }
        void Defaults();
        void Initialize( NpgsqlDataReader row );
        void Fill( NpgsqlParameterCollection parameters );
    }
}
