/*
 * Declares the TransmittersPeriodicState log table and, in SchemaCheck, creates its key sequence
 * and table inside the caller's transaction when the schema is older than Initial.
 */
using System;

using Npgsql;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class TransmittersPeriodicStates : PgLogTable<TransmittersPeriodicState, Int64>
  {
    public    TransmittersPeriodicStates() : base()
    {
    }

    public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction)
    {
      if (version < SchemaVersions.Initial)
      {
        // The sequence must exist before the table, because the PeriodNumber default calls nextval
        // on it.
        NpgsqlCommand             create         = new NpgsqlCommand("CREATE SEQUENCE TransmittersPeriodicState_PeriodNumber;", committer, xaction);
                                  create.ExecuteNonQuery();

        // PeriodNumber takes the next sequence value when an insert omits it, and Modified
        // defaults to the insert time.
        create                                   = new NpgsqlCommand(@"CREATE TABLE TransmittersPeriodicState (
                                      PeriodNumber BIGINT NOT NULL PRIMARY KEY DEFAULT nextval('TransmittersPeriodicState_PeriodNumber'),
                                      Modified TIMESTAMP NOT NULL DEFAULT now(),
                                      Period TIMESTAMP NOT NULL,
                                      Reads BYTEA NOT NULL );", committer, xaction);
									                create.ExecuteNonQuery();
      }
    }
  }
}
