/*
 * Maps time zone names between Windows and Unix IDs using the seeded TimeZone table, and resolves
 * them to TimeZoneInfo objects on the running platform. The row class is read-only: it exposes no
 * writable columns and Fill does nothing, so rows come only from the SchemaCheck inserts. Both
 * converters scan the shared PgTables.TimeZones table by ascending ID from 1, which depends on the
 * IDs having no gaps. LocalTimeZoneFromProperty picks a converter according to the operating
 * system.
 */
using System;
using System.Data;
using Npgsql;
using NpgsqlTypes;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
  public class TimeZone : IPgRow {
    /// <summary>
    /// Enum order gives the reader ordinals used by Initialize: ID 0, UnixName 1, WindowsName 2.
    /// </summary>
    enum ReadOnlyColumns {
      ID=0,
      UnixName,
      WindowsName
    }

    public Int16 ID;
    public string UnixName;
    public string WindowsName;

    public TimeZone() {
      // Int16.MinValue marks a row with no loaded ID; the lookups below test for it to report no
      // match.
      this.ID = Int16.MinValue;
      this.UnixName = String.Empty;
      this.WindowsName = String.Empty;
    }

    public string TableName { get { return this.GetType().Name; } }
    public string IdName { get { return ((TimeZone.ReadOnlyColumns.ID)).ToString(); } }
    public string[] ForeignIdNames {
      get {
        string[] columns = {};
        return columns;
      }
    }
    public string[] ColumnNames { get { return new string[0]; } }
    public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof(TimeZone.ReadOnlyColumns)); } }
    public NpgsqlParameter IdParameter { get { return new NpgsqlParameter((TimeZone.ReadOnlyColumns.ID).ToString(), DbType.Int16); } }
    public NpgsqlParameter[] ColumnParameters {
      get {
        NpgsqlParameter[] columns = {
        };
        return columns;
      }
    }
    public void Defaults() {
    }
    public void Initialize(NpgsqlDataReader row) {
      this.ID = row.IsDBNull(0) ? Int16.MinValue : row.GetInt16(0);
      this.UnixName = row.IsDBNull(1) ? String.Empty : row.GetString(1);
      this.WindowsName = row.IsDBNull(2) ? String.Empty : row.GetString(2);
    }
    public void Fill(NpgsqlParameterCollection parameters) {
    }
  }

  public class TimeZones : PgTable<TimeZone, Int16> {
    public TimeZones() : base() {}

    /// <summary>
    /// Treats name as a Windows zone ID and returns the zone for the matching Unix name, or null.
    /// Each pass fetches the next ID, and the scan stops on a matching WindowsName or when the
    /// fetched row's ID differs from the one requested. Example: "Central Standard Time" passes ID
    /// 1 (Eastern), matches ID 2 and looks up "US/Central".
    /// </summary>
    public TimeZoneInfo UnixTimeZoneFromWindows(string name) {
      Int16 current = 0;
      TimeZone timeZone;
      do {
        timeZone = PgTables.TimeZones.GetById(++current);
      } while (!timeZone.WindowsName.Equals(name) && (timeZone.ID == current));
      // An ID still at the constructor default means no row was loaded, so there is nothing to
      // resolve.
      if (timeZone.ID == Int16.MinValue) return null;
      // FindSystemTimeZoneById throws when the ID is unknown on this system or the zone data can't
      // be read; any such failure yields null.
      try {
        return TimeZoneInfo.FindSystemTimeZoneById(timeZone.UnixName);
      }
      catch {
        return null;
      }
    }

    /// <summary>
    /// Mirror of UnixTimeZoneFromWindows: it matches on UnixName and resolves the Windows name,
    /// with the same gap-free ID scan and the same null results.
    /// </summary>
    public TimeZoneInfo WindowsTimeZoneFromUnix(string name) {
      Int16 current = 0;
      TimeZone timeZone;
      do {
        timeZone = PgTables.TimeZones.GetById(++current);
      } while (!timeZone.UnixName.Equals(name) && (timeZone.ID == current));
      if (timeZone.ID == Int16.MinValue) return null;
      try {
        return TimeZoneInfo.FindSystemTimeZoneById(timeZone.WindowsName);
      }
      catch {
        return null;
      }
    }

    /// <summary>
    /// On Unix the name is converted from its Windows form, on Windows NT it is used directly as a
    /// system ID, and on any other platform the result is null. A failed lookup also gives null, so
    /// callers must handle a missing zone.
    /// </summary>
    public TimeZoneInfo LocalTimeZoneFromProperty(string name) {
      if (Environment.OSVersion.Platform == PlatformID.Unix) return UnixTimeZoneFromWindows(name);
      if (Environment.OSVersion.Platform != PlatformID.Win32NT) return null;
      TimeZoneInfo tzi;
      try {
        tzi = TimeZoneInfo.FindSystemTimeZoneById(name);
      }
      catch {
        tzi = null;
      }
      return tzi;
    }

    public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer,
      NpgsqlTransaction xaction) {
      // A database older than Version3 gets the table and IDs 1 to 7, and one older than Version20
      // also gets IDs 8 to 11. A new database runs both inserts in order and ends with IDs 1 to 11
      // and no gaps, which the ID scans rely on. A database at Version3 through Version19 runs
      // only the second insert.
      if (version < SchemaVersions.Version3) {
        new NpgsqlCommand("CREATE TABLE TimeZone (\r\n" +
          "                                      ID SMALLINT NOT NULL PRIMARY KEY,\r\n" +
          "                                      UnixName TEXT NOT NULL,\r\n" +
          "                                      WindowsName TEXT NOT NULL);",
          committer, xaction).ExecuteNonQuery();
        new NpgsqlCommand("INSERT INTO TimeZone(ID, UnixName, WindowsName)\r\n" +
          "                                    VALUES (1, 'US/Eastern', 'Eastern Standard Time'),\r\n" +
          "                                      (2, 'US/Central', 'Central Standard Time'),\r\n" +
          "                                      (3, 'US/Mountain', 'Mountain Standard Time'),\r\n" +
          "                                      (4, 'US/Arizona', 'US Mountain Standard Time'),\r\n" +
          "                                      (5, 'US/Pacific', 'Pacific Standard Time'),\r\n" +
          "                                      (6, 'US/Alaska', 'Alaskan Standard Time'),\r\n" +
          "                                      (7, 'US/Hawaii', 'Hawaiian Standard Time');", 
          committer, xaction).ExecuteNonQuery();
      }
      if (version < SchemaVersions.Version20) {
        new NpgsqlCommand("INSERT INTO TimeZone(ID, UnixName, WindowsName)\r\n" +
          "                                    VALUES (8, 'Australia/Brisbane', 'E. Australia Standard Time'),\r\n" +
          "                                      (9, 'Australia/Adelaide', 'Cen. Australia Standard Time'),\r\n" +
          "                                      (10, 'Australia/Perth', 'W. Australia Standard Time'),\r\n" +
          "                                      (11, 'Pacific/Auckland', 'New Zealand Standard Time');", 
          committer, xaction).ExecuteNonQuery();
      }
    }
  }
}
