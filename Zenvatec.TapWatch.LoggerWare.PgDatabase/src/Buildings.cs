/*
 * Gives the Building table its PgTable behaviour, keyed by Guid. Its only addition is the schema
 * step, which creates the table when no schema version exists yet.
 */
using System;
using Npgsql;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
  public partial class Buildings : PgTable<Building, Guid> {
    public Buildings() : base() { }

    #region Initialization
    public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction) {
      // Creates the table only when the version is None. For any other version the method does
      // nothing, and the command runs inside the caller's transaction.
      if (version == SchemaVersions.None) {
        using (NpgsqlCommand update = new NpgsqlCommand(@"CREATE TABLE Building (
                                        ID UUID NOT NULL PRIMARY KEY,
                                        Modified TIMESTAMP NOT NULL DEFAULT now(),
                                        Name TEXT NOT NULL,
                                        Note TEXT NULL);", committer, xaction)) { update.ExecuteNonQuery(); }
      }
    }
    #endregion

  }
}
