namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Npgsql;
#endregion

/// <summary>
/// Container for host system information. Use to provide information related to unit
/// maintenance, repair status, and return merchandise analysis.  Information stored
/// separately, independent of the RecordLogger's configuration. That means this 
/// information, should it be damaged, may be re-entered into the RecordLogger provided 
/// the damage applies only to the configuration information.</summary>
public class SystemInfo :
IPgRow
{
	/// <summary>
	/// Member order matters: Initialize reads columns by ordinal, so ID through LoggerWareVersion
	/// must stay in reader positions 0 to 6.
	/// </summary>
	private enum Columns
	{
		ID = 0, // System.Guid
		SerialNumber, // System.String
		Specs, // System.String
		OperatingSystem, // System.String
		Platform, // System.String
		ManufacturedDate, // System.DateTime
		LoggerWareVersion // System.String
		} private enum ReadOnlyColumns
	{
		/// <summary>
		/// Modified is read at ordinal 7 but never written; the table default of now() supplies it
		/// on insert.
		/// </summary>
		Modified = 7 // System.DateTime
	}

#region Public Properties
	/// <summary>
	/// Unique ID for this system. A new GUID is assigned by
	/// the <c>Defaults</c> method.</summary>
	public Guid ID { get; set; }

	// A serial number cannot be determined automatically.
	public string SerialNumber { get; set; } // varchar(64)

	/// <summary>
	/// A string containing a general description of the system.</summary>
	public string Specs;

	public string OperatingSystem;
	public string Platform;
	public DateTime ManufacturedDate;
	public string LoggerWareVersion;
	public DateTime Modified { get; internal set; }
#endregion

	public SystemInfo()
	{
		// Empty values act as "unset" markers that Fill turns into database nulls.
		ID = Guid.Empty;
		SerialNumber = string.Empty;
		Specs = string.Empty;
		OperatingSystem = string.Empty;
		Platform = string.Empty;
		ManufacturedDate = DateTime.MinValue;
		LoggerWareVersion = string.Empty;
	}

#region IPgRow
	public string TableName
	{ get { return GetType().Name; } }
	public string IdName
	{ get { return Columns.ID.ToString(); } }
	public string[] ForeignIdNames
	{ get { return new string[0]; } }
	public string[] ColumnNames
	{ get { return Enum.GetNames(typeof(Columns)); } }
	public string[] ReadOnlyColumnNames
	{ get { return Enum.GetNames(typeof(ReadOnlyColumns)); } }
	public NpgsqlParameter IdParameter
	{
		get
		{
			// The parameter name must equal the column name, since Fill looks parameters up by
			// that name.
			return new NpgsqlParameter(Columns.ID.ToString(), DbType.Guid);
		}
	}

	public NpgsqlParameter[] ColumnParameters
	{
		get
		{
			var resultant = new List<NpgsqlParameter>();
			resultant.Add(IdParameter);
			resultant.Add(
				new NpgsqlParameter(Columns.SerialNumber.ToString(), DbType.String));
			resultant.Add(
				new NpgsqlParameter(Columns.Specs.ToString(), DbType.String));
			resultant.Add(
				new NpgsqlParameter(Columns.OperatingSystem.ToString(), DbType.String));
			resultant.Add(
				new NpgsqlParameter(Columns.Platform.ToString(), DbType.String));
			resultant.Add(
				new NpgsqlParameter(Columns.ManufacturedDate.ToString(), DbType.DateTime));
			resultant.Add(
				new NpgsqlParameter(Columns.LoggerWareVersion.ToString(), DbType.String));
			return resultant.ToArray();
		}
	}

	/// <summary>
	/// Only the ID gets a default; the other columns are NOT NULL in the schema, so they must be
	/// set before a new row is saved.
	/// </summary>
	public void Defaults()
	{
		ID = Guid.NewGuid();
	}

	public void Initialize(NpgsqlDataReader row)
	{
		// A null ID reads back as Guid.Empty, which Fill would write as null again.
		ID = (row.IsDBNull(0) ? Guid.Empty : row.GetGuid(0));
		SerialNumber = ((row.IsDBNull(1) ? string.Empty : row.GetString(1)));
		Specs = ((row.IsDBNull(2) ? string.Empty : row.GetString(2)));
		OperatingSystem = ((row.IsDBNull(3) ? string.Empty : row.GetString(3)));
		Platform = ((row.IsDBNull(4) ? string.Empty : row.GetString(4)));
		ManufacturedDate = (row.IsDBNull(5) ? DateTime.MinValue : row.GetDateTime(5));
		LoggerWareVersion = ((row.IsDBNull(6) ? string.Empty : row.GetString(6)));
		Modified = (row.IsDBNull(7) ? DateTime.MinValue : row.GetDateTime(7));
	}

	public void Fill(NpgsqlParameterCollection parameters)
	{
		// Guid.Empty, empty strings and DateTime.MinValue are all sent as null. Every column is
		// NOT NULL, so leaving any of them unset makes the write fail.
		parameters[Columns.ID.ToString()].Value = (ID == Guid.Empty ? DBNull.Value : (object)ID);
        parameters[Columns.SerialNumber.ToString()].Value =
            (!string.IsNullOrEmpty(SerialNumber) ? SerialNumber : (object)DBNull.Value);
        parameters[Columns.Specs.ToString()].Value =
            (!string.IsNullOrEmpty(Specs) ? Specs : (object)DBNull.Value);
        parameters[Columns.OperatingSystem.ToString()].Value =
            (!string.IsNullOrEmpty(OperatingSystem) ? OperatingSystem : (object)DBNull.Value);
        parameters[Columns.Platform.ToString()].Value =
            (!string.IsNullOrEmpty(Platform) ? Platform : (object)DBNull.Value);
		parameters[Columns.ManufacturedDate.ToString()].Value = (ManufacturedDate == DateTime.MinValue ? DBNull.Value : (object)ManufacturedDate);
		parameters[Columns.LoggerWareVersion.ToString()].Value =
            (!string.IsNullOrEmpty(LoggerWareVersion) ? LoggerWareVersion : (object)DBNull.Value);
	}
#endregion
}

/// <summary>
/// Column names must be kept in-sync with the column name properties. Also, note the column
/// list naming convention.
/// 
/// <code>SystemInfo columns for operations:
/// Columns = The full table column list, including the unique ID
/// NonIdColumns = The column list, excluding the unique ID
/// UpdateColumns = The columns that may be updated.
///
/// ID = The primary key or unique ID column
/// Modified = modification timestamp column name property</code></summary>
public class SystemInfos : PgTable<SystemInfo, Guid>
{
	public SystemInfos()
	{
	}

	public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction)
	{
		// Each block runs only for schemas older than its boundary, so an existing table is never
		// recreated.
		if (version < SchemaVersions.Original)
		{
			new NpgsqlCommand(@"CREATE TABLE SystemInfo (
                                      ID UUID NOT NULL PRIMARY KEY,
                                      SerialNumber TEXT NOT NULL,
                                      Modified TIMESTAMP NOT NULL DEFAULT now(),
                                      Specs TEXT NOT NULL,
                                      OperatingSystem TEXT NOT NULL,
                                      Platform TEXT NOT NULL,
                                      ManufacturedDate TIMESTAMP NOT NULL,
                                      LoggerWareVersion TEXT NOT NULL);", committer, xaction).ExecuteNonQuery();
		}
	}
}
}
