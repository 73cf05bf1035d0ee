/*
 * Detects which schema version a PostgreSQL database holds and brings it up to the newest version
 * in the SchemaVersions enum. The version is read from a one-row SchemaVersion table, or inferred
 * when that table is missing. SchemaCheck then records the newest version and passes the old one
 * to each listed table's own SchemaCheck, all inside one transaction. Each host/database pair that
 * passes is remembered in a shared list, so later calls for it return at once until CleanUp
 * empties the list.
 */
using System;
using System.Collections.Generic;
using Npgsql;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
  {
  public static class PgSchema
    {
    #region Variables

    /// <summary>
    /// Keys of the form host/database, built by connectionName; SchemaCheck adds one only after a
    /// successful commit, and CleanUp empties the list.
    /// </summary>
    private static List<String> databases;

    /// <summary>
    /// Highest value defined in SchemaVersions, found once in the static constructor.
    /// </summary>
    private static SchemaVersions latest;

    #endregion

    #region Constructors

    static PgSchema()
      {
      databases = new List<String>();

      latest = SchemaVersions.V00;

      // Every defined enum value is scanned and the largest kept, so a new member with a higher
      // number becomes the target version with no other change, whatever its declaration order.
      foreach (int candidate in Enum.GetValues(typeof(SchemaVersions)))
        {
        if (candidate > (int)latest)
          latest = (SchemaVersions)candidate;
        }
      }

    #endregion

    #region Properties

    public static SchemaVersions LatestVersion
      {
      get { return latest; }
      }

    public static Int32 Current
      {
      get
        {
        // Each read opens its own connection and closes it after the version query.
        NpgsqlConnection connection = PgConnection.New(false, false);

        Int32 value = getVersion(connection);

        connection.Close();

        return value;
        }
      }

    public static SchemaVersions CurrentVersion
      {
      get
        {
        // Each use of Current runs the query on a fresh connection. A stored number the enum does
        // not define, such as one above the latest, is reported as LatestVersion, so UpdateNeeded
        // is false for it.
        if (Enum.IsDefined(typeof(SchemaVersions), Current))
          return (SchemaVersions)Current;
        return LatestVersion;
        }
      }

    public static Boolean UpdateNeeded
      {
      get { return CurrentVersion < LatestVersion; }
      }

    #endregion

    #region Private Methods

    private static String connectionName(NpgsqlConnection connection)
      {
      if (connection == null)
        return String.Empty;
      // Key for the checked-database list; two connections to the same host and database share one
      // key, whatever their other settings.
      return String.Format("{0}/{1}", connection.Host, connection.Database);
      }

    /// <summary>
    /// Returns the stored version. It returns 1 when the SchemaVersion table is absent but the
    /// public schema has other tables, and 0 when the public schema has no tables at all.
    /// </summary>
    private static Int32 getVersion(NpgsqlConnection connection)
      {
      Int32 versionSoFar = 0;
      // count(1) comes back as a PostgreSQL bigint, hence the Int64 cast. The name is compared in
      // lower case because PostgreSQL folds unquoted identifiers such as SchemaVersion to lower
      // case when it creates them.
      Int64 exists = (Int64)new NpgsqlCommand(@"SELECT count(1) FROM Information_Schema.Tables 
                                                     WHERE Table_Schema = 'public' AND Table_Name = 'schemaversion'", connection).ExecuteScalar();
      if (exists > 0)
        {
        // ExecuteScalar yields the first column of the first row, which is the single
        // CurrentVersion value.
        versionSoFar = (Int32)new NpgsqlCommand(@"SELECT * FROM SchemaVersion", connection).ExecuteScalar();
        }
      else
        {
        exists = (Int64)new NpgsqlCommand(@"SELECT count(1) FROM Information_Schema.Tables 
                                                    WHERE Table_Schema = 'public' AND Table_Name != 'schemaversion'", connection).ExecuteScalar();

        if (exists > 0)
          versionSoFar = 1;
        }

      return versionSoFar;
      }

    #endregion

    #region Public Methods

    public static void CleanUp()
      {
      lock (databases)
        {
        databases.Clear();
        }
      }

    public static void SchemaCheck(NpgsqlConnection connection)
      {
      if (connection == null)
        return;

      // We check the schema only once per run of the program:
      if (databases.Contains(connectionName(connection)))
        return;

      // A number the enum does not define is treated as the latest version, so the version row is
      // left alone and each table is told it is already current.
      Int32 dbVersion = getVersion(connection);
      SchemaVersions versionSoFar = SchemaVersions.V00;
      if (Enum.IsDefined(typeof(SchemaVersions), dbVersion))
        versionSoFar = (SchemaVersions)dbVersion;
      else
        versionSoFar = latest;

      // The version-row change and all table checks share one transaction on the caller's
      // connection, so an Npgsql failure leaves none of them applied.
      NpgsqlTransaction xaction = connection.BeginTransaction();
      try
        {
        // Below version 2 the SchemaVersion table is created and seeded with the latest number.
        // From 2 up, only the existing row is updated, and only when it is behind.
        if ((Int32)versionSoFar < 2)
          {
          // Set the version number:
          new NpgsqlCommand(@"CREATE TABLE SchemaVersion (CurrentVersion int);", connection, xaction).ExecuteNonQuery();

          new NpgsqlCommand(String.Format(@"INSERT INTO SchemaVersion VALUES ({0})", (Int32)latest), connection, xaction).ExecuteNonQuery();
          }
        else if (versionSoFar < latest)
          {
          new NpgsqlCommand(String.Format(@"UPDATE SchemaVersion SET CurrentVersion = {0}", (Int32)latest), connection, xaction).ExecuteNonQuery();
          }

        // Make sure the database has tables present. When we add a new table, we merely add to this list. The
        // versionSoFar variable tells which need to be destroyed and re-created.
        PgTables.MeterModels.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.UtilityTypes.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.NetworkModels.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.TransmitterModels.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.TimeZones.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.SystemInfos.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.Gateways.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.TapWatchCommands.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.Exceptions.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.FirstSupervisionWindowAfterPublish.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.TapWatchProperties.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.ServiceNotes.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.Repeaters.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.Buildings.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.Units.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.Meters.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.Transmitters.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.CheckInStates.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.TransmitterStates.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.RepeaterStates.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.GatewayStates.SchemaCheck(versionSoFar, connection, xaction);
        PgTables.TransmittersPeriodicStates.SchemaCheck(versionSoFar, connection, xaction);

        // If we're here with nothing thrown, then we're OK:
        xaction.Commit();

        // And add to the list of checked connections, so we don't keep running these checks:
        databases.Add(connectionName(connection));
        }
      catch (NpgsqlException e)
        {
        // The name is not added to the list, so the next call for this database repeats the whole
        // check.
        xaction.Rollback();
        throw e;
        }
      }

    #endregion
    }
  }
