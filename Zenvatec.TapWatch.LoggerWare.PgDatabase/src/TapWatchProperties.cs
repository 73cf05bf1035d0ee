/*
 * Creates the PostgreSQL TapWatchProperty table and upgrades it step by step; rows map through the
 * PgTable base with TapWatchProperty as the row type and Guid as the key. SchemaCheck takes the
 * schema version the database is at and runs, top to bottom, every block whose target version is
 * newer. A new database therefore gets the CREATE TABLE and then every ALTER, while an existing
 * one gets only the steps it lacks. Every statement runs on the caller's connection and
 * transaction, so the whole upgrade is committed or rolled back together by the caller.
 */
using System;
using Npgsql;



namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class TapWatchProperties : PgTable<TapWatchProperty, Guid>
  {
    public TapWatchProperties() : base() { }


    /// <summary>
    /// Each test depends on SchemaVersions comparing later features as greater, and the blocks must
    /// stay in ascending order because each ALTER needs the table and any earlier columns it
    /// touches. For example, a database already at TransmitterTSI skips the create and TxIdType
    /// blocks and starts at SecurityMode.
    /// </summary>
    public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction)
    {
      if (version < SchemaVersions.TapWatchPropertyTable)
      {
        // Modified fills itself with now() on insert, but NetworkKey is NOT NULL with no default,
        // so every insert must supply it.
        new NpgsqlCommand(@"CREATE TABLE TapWatchProperty (
                                      ID UUID NOT NULL PRIMARY KEY,
                                      Modified TIMESTAMP NOT NULL DEFAULT now(),
                                      Code TEXT NOT NULL,
                                      Name TEXT NOT NULL,
                                      StreetAddress TEXT NULL,
                                      City TEXT NULL,
                                      State TEXT NULL,
                                      ZipCode TEXT NULL,
                                      Country TEXT NULL,
                                      ContactName TEXT NULL,
                                      ContactPhone TEXT NULL,
                                      ContactEmail TEXT NULL,
                                      PropertyManagementCompany TEXT NULL,
                                      PropertyManagementContact TEXT NULL,
                                      PropertyManagementPhone TEXT NULL,
                                      PropertyManagementFax TEXT NULL,
                                      PropertyManagementEmail TEXT NULL,
                                      TimeZone TEXT NULL,
                                      SupervisionWindow INT NULL,
                                      ModemPhoneNumber TEXT NULL,
                                      ModemPhoneNumberAreaCode TEXT NULL,
                                      InternetAddress INET NULL,
                                      ModemRings INT NULL,
                                      ServerPhoneNumberPrimary TEXT NULL,
                                      ServerPhoneNumberSecondary TEXT NULL,
                                      ServerInternetAddressPrimary INET NULL,
                                      ServerInternetAddressSecondary INET NULL,
                                      GatewayLocation TEXT NULL,
                                      DataLoggerLocation TEXT NULL,
                                      NetworkKey UUID NOT NULL);", committer, xaction).ExecuteNonQuery();
      }

      if (version < SchemaVersions.TransmitterTSI)
      {
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ADD COLUMN TxIdType SMALLINT NULL;"
          , committer, xaction).ExecuteNonQuery();
      }

      if (version < SchemaVersions.SecurityMode)
      {
        // Adding a NOT NULL column with a default fills every existing row with 1, so the ALTER
        // works on a populated table.
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ADD COLUMN SecureMode SMALLINT NOT NULL DEFAULT 1;"
          , committer, xaction).ExecuteNonQuery();
      }

      if (version < SchemaVersions.FAMode)
      {
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ADD COLUMN FASiteType SMALLINT NULL;"
          , committer, xaction).ExecuteNonQuery();
      }

      if (version < SchemaVersions.GatewayNumber)
      {
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ADD COLUMN GatewaysInstalled INT NULL;"
          , committer, xaction).ExecuteNonQuery();
      }

      if (version < SchemaVersions.TimeSync)
      {
        // Along with its two new columns, this block backfills three older nullable columns.
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ADD COLUMN DaylightSavingsEnabled BOOL NOT NULL DEFAULT FALSE;"
          , committer, xaction).ExecuteNonQuery();
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ADD COLUMN SiteSchemaVersion TEXT NULL;"
          , committer, xaction).ExecuteNonQuery();

        // The UPDATE must come before or alongside SET DEFAULT because a new default only affects
        // later inserts and leaves existing NULLs alone. The columns stay nullable afterwards.
        new NpgsqlCommand(@"UPDATE TapWatchProperty SET TxIdType = 2 WHERE TxIdType IS NULL;"
          , committer, xaction).ExecuteNonQuery();
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ALTER COLUMN TxIdType SET DEFAULT 2;"
          , committer, xaction).ExecuteNonQuery();

        new NpgsqlCommand(@"UPDATE TapWatchProperty SET FASiteType = 2 WHERE FASiteType IS NULL;"
          , committer, xaction).ExecuteNonQuery();
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ALTER COLUMN FASiteType SET DEFAULT 2;"
          , committer, xaction).ExecuteNonQuery();

        new NpgsqlCommand(@"UPDATE TapWatchProperty SET GatewaysInstalled = 1 WHERE GatewaysInstalled IS NULL;"
          , committer, xaction).ExecuteNonQuery();
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ALTER COLUMN GatewaysInstalled SET DEFAULT 1;"
          , committer, xaction).ExecuteNonQuery();
      }

      if (version < SchemaVersions.SiteFieldsChanged)
      {
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ADD COLUMN FieldsChanged TEXT NULL;"
          , committer, xaction).ExecuteNonQuery();
      }

      if (version < SchemaVersions.TransmitterReadsPeriod)
      {
        // Existing rows are backfilled to 24, but no column default is set, so later inserts that
        // omit ReadsPeriod still store NULL.
        new NpgsqlCommand(@"ALTER TABLE TapWatchProperty ADD COLUMN ReadsPeriod INT NULL;"
          , committer, xaction).ExecuteNonQuery();
        new NpgsqlCommand(@"UPDATE TapWatchProperty SET ReadsPeriod = 24 WHERE ReadsPeriod IS NULL;"
          , committer, xaction).ExecuteNonQuery();
      }
    }
  }
}
