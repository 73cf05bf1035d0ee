/*
 * Table class for Transmitter rows: adds a lookup by serial number and keeps check-in states in
 * step with deletions. preCommit scans the queued actions and sets cleanupNeed if any of them
 * deletes; postCommit reads the flag after the commit and resets it. The two must run as a pair
 * around each commit, since the flag is the only state they share.
 */
using System;
using Npgsql;
using System.Data;
using System.Text.RegularExpressions;



namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class Transmitters : PgTable<Transmitter, Guid>
  {
    private NpgsqlCommand getBySerialNumber;

    public Transmitters() : base()
    {
      // Builds the lookup from the base's rows query by cutting everything from ORDER BY on and
      // appending a filter. For example, "SELECT … FROM Transmitter ORDER BY ID" becomes "SELECT …
      // FROM Transmitter WHERE SerialNumber = @SerialNumber". Without RegexOptions.Singleline, '.'
      // stops at a line break, so ORDER BY must sit on the last line of the text.
      getBySerialNumber = new NpgsqlCommand(Regex.Replace(rows.CommandText, @"ORDER BY.*",string.Empty)
                                            + string.Format(" WHERE {0} = @{0}", schema.SerialNumberName));
      getBySerialNumber.Parameters.Add(new NpgsqlParameter(schema.SerialNumberName, DbType.Int32));

      cleanupNeed = false;
    }


    /// <summary>
    /// Returns the first match, which the UNIQUE constraint on SerialNumber limits to at most one.
    /// When there is no match it returns a new empty Transmitter with ID Guid.Empty, never null.
    /// </summary>
    public Transmitter GetBySerialNumber(int serialNumber)
    {
      getBySerialNumber.Parameters[schema.SerialNumberName].Value = serialNumber;
      foreach (Transmitter row in new rowReader(getBySerialNumber))
        return row;
      return new Transmitter();
    }

    private bool cleanupNeed;
    /// <summary>
    /// Any one of the three delete kinds is enough, so the scan stops at the first one it finds.
    /// </summary>
    protected override void preCommit(NpgsqlConnection committer, NpgsqlTransaction xaction)
    {
      foreach (PgTableActionDetails<Transmitter, Guid> detail in actionsToTake)
      {
        if (detail.Action == PgTableActions.Delete
            || detail.Action == PgTableActions.DeleteAll
            || detail.Action == PgTableActions.DeleteByForeignId)
        {
          cleanupNeed = true;
          break;
        }
      }
    }
    /// <summary>
    /// The flag is cleared even after a failed commit, so a rolled-back delete doesn't trigger
    /// cleanup on a later commit.
    /// </summary>
    protected override void postCommit(bool success)
    {
      if (success && cleanupNeed)
        PgTables.CheckInStates.CleanUp(CheckInState.Kinds.Transmitter, true);

      cleanupNeed = false;
    }


    public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction)
    {
      if (version < SchemaVersions.Transmitters)
      {
        // Deleting a Meter cascades to its transmitters inside the database. SerialNumber is
        // UNIQUE but nullable, and PostgreSQL allows many NULLs under a unique constraint.
        new NpgsqlCommand(@"CREATE TABLE Transmitter (
                                      ID UUID NOT NULL PRIMARY KEY,
                                      Modified TIMESTAMP NOT NULL DEFAULT now(),
                                      MeterID UUID NOT NULL REFERENCES Meter(ID) ON DELETE CASCADE,
                                      TransmitterModelID SMALLINT NOT NULL REFERENCES TransmitterModel(ID),
                                      Location TEXT NULL,
                                      SerialNumber INT NULL UNIQUE);", committer, xaction).ExecuteNonQuery();
        new NpgsqlCommand(@"CREATE INDEX Transmitter_MeterID ON Transmitter(MeterID);", committer, xaction).ExecuteNonQuery();
        new NpgsqlCommand(@"CREATE INDEX Transmitter_TransmitterModelID ON Transmitter(TransmitterModelID);", committer, xaction).ExecuteNonQuery();
        new NpgsqlCommand(@"CREATE INDEX Transmitter_SerialNumber ON Transmitter(SerialNumber);", committer, xaction).ExecuteNonQuery();
      }
    }
  }
}
