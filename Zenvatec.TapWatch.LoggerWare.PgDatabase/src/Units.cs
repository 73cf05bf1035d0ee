/*
 * Creates the Unit table once the schema is older than UnitTable. Deleting a Building removes its
 * units through the cascade, and the index on BuildingID supports the foreign-id lookups the row
 * class makes.
 */
using System;
using Npgsql;



namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class Units : PgTable<Unit, Guid>
  {
    public Units() : base() { }


    public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction)
    {
      if (version < SchemaVersions.UnitTable)
      {
        new NpgsqlCommand(@"CREATE TABLE Unit (
                                      ID UUID NOT NULL PRIMARY KEY,
                                      Modified TIMESTAMP NOT NULL DEFAULT now(),
                                      BuildingID UUID NOT NULL REFERENCES Building(ID) ON DELETE CASCADE,
                                      Name TEXT NOT NULL);", committer, xaction).ExecuteNonQuery();
        new NpgsqlCommand(@"CREATE INDEX Unit_BuildingId ON Unit(BuildingID);", committer, xaction).ExecuteNonQuery();
      }
    }
  }
}
