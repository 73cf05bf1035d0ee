namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
#region Using Directives
using System;
using System.Data;
using System.Text;

using Npgsql;
#endregion

/// <summary>
/// NetworkModel lists the known network modules (e.g. FA403, Ex4000, or Ex6040B)
/// with their display name, system code, and system market. The table is read-only.</summary>
public class NetworkModel : IPgRow
{
	/// <summary>
	/// Every column is read-only and ColumnNames is empty, so rows of this table are never written
	/// through this class.
	/// </summary>
	private enum ReadOnlyColumns
	{
		ID = 0, // Int16
		Name, // String
		SystemCode, // String
		SystemMarket // String
		}

// Table columns counted for generating new row: ID

#region Public Properties
	public short ID;
	public string Name;
	public string SystemCode;
	public string SystemMarket;
#endregion

	public NetworkModel()
	{
		ID = short.MinValue;
		Name = string.Empty;
		SystemCode = string.Empty;
		SystemMarket = string.Empty;
	}

#region IPgRow
	public string TableName { get { return GetType().Name; } }
	public string IdName { get { return ReadOnlyColumns.ID.ToString(); } }
	public string[] ForeignIdNames { get { return new string[0]; } }
	public string[] ColumnNames { get { return new string[0]; } }
	public string[] ReadOnlyColumnNames
	{ get { return Enum.GetNames(typeof(ReadOnlyColumns)); } }
	public NpgsqlParameter IdParameter
	{
		get
		{
			return new NpgsqlParameter(ReadOnlyColumns.ID.ToString(), DbType.Int16);
		}
	}

	public NpgsqlParameter[] ColumnParameters { get { return new NpgsqlParameter[0]; } }

	public void Defaults()
	{
	}

	public void Initialize(NpgsqlDataReader row)
	{
		// A null ID reads back as short.MinValue. GetBySystemCode relies on the same value to
		// detect a missing row.
		ID = (row.IsDBNull(0) ? short.MinValue : row.GetInt16(0));
		Name = (row.IsDBNull(1) ? string.Empty : row.GetString(1));
		SystemCode = (row.IsDBNull(2) ? string.Empty : row.GetString(2));
		SystemMarket = (row.IsDBNull(3) ? string.Empty : row.GetString(3));
	}

	public void Fill(NpgsqlParameterCollection parameters)
	{
	}
#endregion
}

/// <summary>
/// Column names must be kept in-sync with the column name properties. Also, note the column
/// list naming convention.
/// 
/// <code>NetworkModel columns for operations:
/// Columns = The full table column list, including the unique ID
/// NonIdColumns = The column list, excluding the unique ID
/// UpdateColumns = The columns that may be updated.
///
/// ID = The primary key or unique ID column</code></summary>
public class NetworkModels : PgTable<NetworkModel, short>
{
	public NetworkModels()
	{
	}

	/// <summary>
	/// Looks up IDs 1, 2, 3 and so on until the code matches or an ID is missing, which is treated
	/// as the end of the table. A gap in the IDs stops the search early. For example, if the table
	/// holds IDs 1 to 9 and no row has the code, the lookup of ID 10 returns an empty row, and the
	/// 'Other' row (ID 0) is returned.
	/// </summary>
	public NetworkModel GetBySystemCode(string code)
	{
		short id = 0;
		NetworkModel resultant;
		do
		{
			// The loop stops on a missing row only if GetById returns a row whose ID is not the
			// requested one.
			resultant = PgTables.NetworkModels.GetById(++id);
		} while (resultant.SystemCode != code && resultant.ID == id);
		// Both "not found" and "stopped at a gap" end up here, and row 0 is returned as the
		// fallback.
		if (resultant.ID == short.MinValue) return PgTables.NetworkModels.GetById(0);
		return resultant;
	}

	public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction)
	{
		if (version < SchemaVersions.Original)
		{
			new NpgsqlCommand(@"CREATE TABLE NetworkModel (
                                        ID SMALLINT NOT NULL PRIMARY KEY,
                                        Name TEXT NOT NULL,
                                        SystemCode TEXT NOT NULL);", committer, xaction).ExecuteNonQuery();
			// ID 0 is the 'Other' row, used as the default gateway model and as the fallback when
			// a lookup fails.
			new NpgsqlCommand(@"INSERT INTO NetworkModel(ID, Name, SystemCode)
                                    VALUES (0, 'Other', 'unknown'),
                                           (1, 'FA403', 'FA403'),
                                           (2, 'E*4000', 'Ex4000'),
                                           (3, 'E*6040B', 'Ex6040B'),
                                           (4, 'FA5570', 'FA5570'),
                                           (5, 'E*5040B', 'Ex5040B');", committer, xaction).ExecuteNonQuery();
		}

		if (version < SchemaVersions.V11_0_boundary)
		{
			// Existing rows get 'network' from the default before being reassigned to their market
			// below.
			new NpgsqlCommand("ALTER TABLE NetworkModel ADD COLUMN SystemMarket TEXT NOT NULL DEFAULT 'network';", committer, xaction).ExecuteNonQuery();
			new NpgsqlCommand("UPDATE NetworkModel SET SystemMarket = 'gateway' WHERE SystemCode IN ('FA403','Ex4000','Ex6040B');", committer, xaction).ExecuteNonQuery();
			new NpgsqlCommand("UPDATE NetworkModel SET SystemMarket = 'submeter' WHERE SystemCode = 'FA5570';", committer, xaction).ExecuteNonQuery();
			new NpgsqlCommand(@"INSERT INTO NetworkModel(ID, Name, SystemCode, SystemMarket)
                                    VALUES (6, 'FA5525', 'FA5525', 'security'),
                                           (7, 'FA5535', 'FA5535', 'security'),
                                           (8, 'E*6540', 'Ex6540', 'gateway');", committer, xaction).ExecuteNonQuery();
		}

		if (version < SchemaVersions.V14_0_boundary)
		{
			new NpgsqlCommand("UPDATE NetworkModel SET Name = 'E*5040' WHERE ID = 5;", committer, xaction).ExecuteNonQuery();
		}
		if (version < SchemaVersions.V16_0_boundary)
		{
			new NpgsqlCommand(@"INSERT INTO NetworkModel(ID, Name, SystemCode, SystemMarket)
                                    VALUES (9, 'FA5570-CONV', 'FA5570_CONV', 'security');", committer, xaction).ExecuteNonQuery();
			// This runs after the V11 block has set FA5535 to 'security', so on upgraded databases
			// the later value wins.
			new NpgsqlCommand("UPDATE NetworkModel SET SystemMarket = 'submeter' WHERE SystemCode = 'FA5535';", committer, xaction).ExecuteNonQuery();
		}
	}
}
}
