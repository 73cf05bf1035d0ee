/*
 * Creates and seeds the TransmitterModel lookup table and finds a model by its system code. Row
 * reads come from the PgTable base with a short key; SchemaCheck follows the same version-gated
 * pattern as the other tables.
 */
using System;
using Npgsql;



namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class TransmitterModels : PgTable<TransmitterModel, short>
  {
    public TransmitterModels() : base() { }


    /// <summary>
    /// Walks the IDs from 1 upward through GetById and stops at the first row whose SystemCode
    /// matches, or when the returned row's ID no longer equals the requested id. If the stopping
    /// row has the Int16.MinValue sentinel ID, the method falls back to model 0. With the seed
    /// data, 'FA5230' is found at id 2. An unknown code runs past id 10, and if the row for id 11
    /// carries the sentinel, it returns 'Other'. A gap in the IDs ends the walk early.
    /// </summary>
    public TransmitterModel GetBySystemCode(string code)
    {
      short id = 0;
      TransmitterModel row;

      do
        row = PgTables.TransmitterModels.GetById((id += 1));
      while (row.SystemCode != code && row.ID == id);

      if (row.ID == Int16.MinValue)
        return PgTables.TransmitterModels.GetById(0);

      return row;
    }

    public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction)
    {
      if (version < SchemaVersions.Transmitters)
      {
        new NpgsqlCommand(@"CREATE TABLE TransmitterModel (
                                      ID SMALLINT NOT NULL PRIMARY KEY,
                                      Name TEXT NOT NULL,
                                      PulsesPerCount INT NOT NULL,
                                      TapWatch2Index TEXT NOT NULL,
                                      SystemCode TEXT NOT NULL);", committer, xaction).ExecuteNonQuery();
        // The seeded IDs run from 0 without gaps, which the ID walk in GetBySystemCode relies on.
        new NpgsqlCommand(@"INSERT INTO TransmitterModel(ID, Name, TapWatch2Index, PulsesPerCount, SystemCode)
                                    VALUES (0, 'Other', 'Z', 1, 'unknown'),
                                      (1, 'FA5200H', 'B', 2, 'FA5200H'),
                                      (2, 'FA5230', 'F', 1, 'FA5230'),
                                      (3, 'FA5200M', 'A', 1, 'FA5200M'),
                                      (4, 'FA5201', 'D', 1, 'FA5201'),
                                      (5, 'E*1501', 'H', 1, 'Ex1501'),
                                      (6, 'E*1501-XL', 'J', 1, 'Ex1501_XL'),
                                      (7, 'FA5202', 'E', 2, 'FA5202'),
                                      (8, 'EN1550', 'G', 1, 'Ex1550'),
                                      (9, 'E*1511', 'I', 1, 'Ex1511'),
                                      (10, 'E*1501-EXT', 'K', 1, 'Ex1501_EXT');", committer, xaction).ExecuteNonQuery();
      }

      if (version < SchemaVersions.TransmitterSystemMarket)
      {
        // The default fills every existing model with 'submeter' before the UPDATE below picks out
        // the exceptions.
        new NpgsqlCommand(@"ALTER TABLE TransmitterModel ADD COLUMN SystemMarket TEXT NOT NULL DEFAULT 'submeter';"
          , committer, xaction).ExecuteNonQuery();

        // The ~ operator is a regex match. Of the seeded rows it hits FA5200H and FA5200M but not
        // FA5201 or FA5202.
        new NpgsqlCommand(@"UPDATE TransmitterModel SET SystemMarket = 'security' WHERE SystemCode ~ 'FA5200';"
          , committer, xaction).ExecuteNonQuery();
      }
    }
  }
}
