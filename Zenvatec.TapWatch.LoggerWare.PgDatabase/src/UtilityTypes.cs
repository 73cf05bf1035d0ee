/*
 * Creates and seeds the UtilityType lookup table when the schema is older than UtilityTypes; reads
 * go through the PgTable base with a short key. The seed starts at ID 1 with no row 0, so a zero
 * or missing ID matches no seeded row.
 */
using Npgsql;



namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class UtilityTypes : PgTable<UtilityType, short>
  {
    public UtilityTypes() : base() { }


    public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction)
    {
      if (version < SchemaVersions.UtilityTypes)
      {
        new NpgsqlCommand(@"CREATE TABLE UtilityType (
                                      ID SMALLINT NOT NULL PRIMARY KEY,
                                      Name TEXT NOT NULL,
                                      Category TEXT NOT NULL,
                                      TapWatch2Index TEXT NOT NULL);", committer, xaction).ExecuteNonQuery();
        // Several rows share a Category or TapWatch2Index letter, so neither column picks out a
        // single type; only ID is unique.
        new NpgsqlCommand(@"INSERT INTO UtilityType(ID, Name, Category, TapWatch2Index)
                                    VALUES (1, 'Water - All', 'A', 'W'),
                                      (2, 'Water - Other', 'O', 'W'),
                                      (3, 'Electric', 'A', 'E'),
                                      (4, 'Gas', 'A', 'G'),
                                      (5, 'Water - Hot', 'H', 'W'),
                                      (6, 'Water - Cold', 'C', 'W'),
                                      (7, 'Other', 'O', 'O'),
                                      (8, 'Runtime', 'A', 'R');", committer, xaction).ExecuteNonQuery();
      }
    }
  }
}
