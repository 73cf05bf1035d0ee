namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Npgsql;
#endregion

/// <summary>
/// A gateway links a multiplexer port to a network module (e.g. FA403, Ex4000,
/// or Ex6040B), its serial number, and the driver used to reach it.</summary>
public class Gateway : IPgRow
{
	/// <summary>
	/// These numbers are stored in the DriverKind column; renumbering them changes the meaning of
	/// rows already saved.
	/// </summary>
	public enum DriverKinds
	{
		Unknown = 0,
		SerialPort = 1,
		NetworkSocket = 2,
		MultiplexerSocket = 3,
		XPortSocket = 4
	}

	public enum MultiplexerTypes
	{
		Unknown = 0,
		None = 1,
		Lite = 2,
		Full = 3
	}

	/// <summary>
	/// The ordinal order must match the reader positions used in Initialize, with Modified
	/// following at 6.
	/// </summary>
	private enum Columns
	{
		MultiplexerPort = 0, // System.Int16
		NetworkModelID, // System.Int16
		SerialNumber, // System.Int32
		DriverKind, // System.Int16
		DriverDevice, // System.String
		MultiplexerType // System.Int16
		} private enum ReadOnlyColumns
	{
		Modified = 6 // System.DateTime
	}

#region Public Properties
	public short Port { get; set; }
	/// <summary>
	/// This returns the first TapWatchProperties row, whichever gateway it is read from.
	/// </summary>
	public TapWatchProperty TapWatchProperty
	{ get { return PgTables.TapWatchProperties.FirstOrDefault(); } }
	public short NetworkModelID;
	/// <summary>
	/// NetworkModelID starts as short.MinValue, so a gateway that was never loaded or defaulted
	/// looks up that ID.
	/// </summary>
	public NetworkModel NetworkModel
	{ get { return PgTables.NetworkModels.GetById(NetworkModelID); } }

	/// <summary>
    /// For Zenvatec gateways, match with gateway serial number.
    /// For unknown gateways, use 0.</summary>
    public int SerialNumber { get; set; }

	/// <summary>
    /// Any new <c>CheckInState</c> entity must be linked to a gateway.
    /// This method creates a blank check-in state entity that is linked to
    /// this gateway's serial number.</summary>
    /// <returns> An empty <c>CheckInState</c> entity.</returns>
    public CheckInState NewCheckInState()
    {
        // The check-in state is keyed by the gateway's serial number, so gateways with serial 0
        // share a key.
        var resultant = PgTables.CheckInStates.New();
        resultant.SerialNumber = SerialNumber;
        resultant.Kind = CheckInState.Kinds.Gateway;
        return resultant;
    }

    /// <summary>
    /// Gets the unique check-in state for this existing gateway</summary>
    public CheckInState CheckInState
    { get { return PgTables.CheckInStates.GetById(SerialNumber); } }

    /// <summary>
    /// Deletes the last check-in state for this gateway.</summary>
    public void DeleteCheckInState()
    {
        PgTables.CheckInStates.DeleteById(SerialNumber);
    }

	/// <summary>
    /// Any new <c>Exception</c> entity must be linked to a gateway.
    /// This method creates a blank exception entity that is linked to
    /// this gateway's serial number.</summary>
    /// <returns> An empty <c>Exception</c> entity.</returns>
    public Exception NewException()
    {
        var resultant = PgTables.Exceptions.New();
        resultant.SerialNumber = SerialNumber;
        resultant.Kind = Exception.Kinds.Gateway;
        return resultant;
    }

    /// <summary>
    /// Gets a collection of exception IDs associated with this gateway.</summary>
    /// <returns> A collection of unique IDs. Use these IDs to retrieve their
    /// associated <c>Exception</c> entities.</returns>
    public IEnumerable<long> ExceptionIDs
    {
        get
        {
            // The Gateway column name is passed as the foreign key name for Exceptions, so both
            // tables must name the column SerialNumber.
            return PgTables.Exceptions.GetIdsByForeignId(Columns.SerialNumber.ToString(), SerialNumber);
        }
    }

    /// <summary>
    /// Gets a total count of all exceptions associated with this gateway.</summary>
    /// <returns> The total of all exception IDs.</returns>
    public long ExceptionCount
    {
        get
        {
            return PgTables.Exceptions.GetCountByForeignId(Columns.SerialNumber.ToString(), SerialNumber);
        }
    }

    /// <summary>
    /// Retrieves all exception entities associated with this gateway.</summary>
    /// <returns> Returns a collection of zero or more exception entities.</returns>
    public IEnumerable<Exception> Exceptions
    {
        get
        {
            return PgTables.Exceptions.GetByForeignId(Columns.SerialNumber.ToString(), SerialNumber);
        }
    }

    /// <summary>
    /// Removes ALL exceptions associated with this gateway.
    /// WARNING: This method does not merely delete a collection of exceptions
    /// associated with unique IDs that have already been retrieved.  It may
    /// include exception entities that have been added since having retrieved
    /// exception IDs.</summary>
    public void DeleteExceptions()
    {
        PgTables.Exceptions.DeleteByForeignId(Columns.SerialNumber.ToString(), SerialNumber);
    }

    /// <summary>
    /// Interface to either the direct serial port, network appliance, or software multiplexer.
    /// </summary>
    public Gateway.DriverKinds? DriverKind { get; set; }
    public string DriverDevice { get; set; }
    public Gateway.MultiplexerTypes? MultiplexerType { get; set; }

    public DateTime Modified { get; internal set; }
#endregion

	public Gateway()
	{
		// short.MinValue marks the port as unset, and Fill writes it as null. The primary key
		// rejects null, so a real port must be assigned before saving.
		Port = short.MinValue;
		NetworkModelID = short.MinValue;
		SerialNumber = 0;
	}

#region IPgRow
	public string TableName
	{ get { return GetType().Name; } }
	public string IdName
	{ get { return Columns.MultiplexerPort.ToString(); } }
	/// <summary>
	/// Gateways uses this name both for the lookup query and for its parameter.
	/// </summary>
	public string SerialNumberName
	{ get { return Columns.SerialNumber.ToString(); } }
	public string[] ForeignIdNames
	{
		get
		{
			string[] foreignIdNames = new string[1];
			foreignIdNames[0] = Columns.NetworkModelID.ToString();
			return foreignIdNames;
		}
	}

	public string[] ColumnNames
	{ get { return Enum.GetNames(typeof(Columns)); } }
	public string[] ReadOnlyColumnNames
	{ get { return Enum.GetNames(typeof(ReadOnlyColumns)); } }
	public NpgsqlParameter IdParameter
	{
		get
		{
			return new NpgsqlParameter(Columns.MultiplexerPort.ToString(), DbType.Int16);
		}
	}

	public NpgsqlParameter[] ColumnParameters
	{
		get
		{
			var resultant = new List<NpgsqlParameter>();
			resultant.Add(IdParameter);
			resultant.Add(
				new NpgsqlParameter(Columns.NetworkModelID.ToString(), DbType.Int16));
			resultant.Add(
				new NpgsqlParameter(Columns.SerialNumber.ToString(), DbType.Int32));
			resultant.Add(
				new NpgsqlParameter(Columns.DriverKind.ToString(), DbType.Int16));
			resultant.Add(
				new NpgsqlParameter(Columns.DriverDevice.ToString(), DbType.String));
			resultant.Add(
				new NpgsqlParameter(Columns.MultiplexerType.ToString(), DbType.Int16));
			return resultant.ToArray();
		}
	}

	public void Defaults()
	{
		// ID 0 is the 'Other' row seeded in NetworkModel. It satisfies the foreign key when no
		// model is known.
		NetworkModelID = 0; // Unknown
	}

	public void Initialize(NpgsqlDataReader row)
	       {
		       Port = (row.IsDBNull(0) ? short.MinValue : row.GetInt16(0));
		       NetworkModelID = (row.IsDBNull(1) ? short.MinValue : row.GetInt16(1));
		       SerialNumber = (row.IsDBNull(2) ? 0 : row.GetInt32(2));
		       // A stored number outside DriverKinds is cast without a check, so it comes back as
		       // an undefined enum value.
		       DriverKind = (row.IsDBNull(3) ? null : (DriverKinds?) row.GetInt16(3));
		       DriverDevice = (row.IsDBNull(4) ? null : row.GetString(4));
		       MultiplexerType = (row.IsDBNull(5) ? null : (MultiplexerTypes?) row.GetInt16(5));
		       Modified = (row.IsDBNull(6) ? DateTime.MinValue : row.GetDateTime(6));
	}

	public void Fill(NpgsqlParameterCollection parameters)
	{
		parameters[Columns.MultiplexerPort.ToString()].Value = (Port == short.MinValue ? DBNull.Value : (object)Port);
		parameters[Columns.NetworkModelID.ToString()].Value =
			(NetworkModelID == short.MinValue ? DBNull.Value : (object)NetworkModelID);
		// Serial 0 means "unknown gateway" and is written as null. The UNIQUE constraint allows
		// many nulls but only one row per actual serial.
		parameters[Columns.SerialNumber.ToString()].Value = (SerialNumber == 0 ? DBNull.Value : (object)SerialNumber);
		// The nullable enum goes in as its number, into a parameter declared as Int16.
		parameters[Columns.DriverKind.ToString()].Value = (DriverKind == null ? DBNull.Value : (object)(short)DriverKind);
        parameters[Columns.DriverDevice.ToString()].Value =
            (!string.IsNullOrEmpty(DriverDevice) ? DriverDevice : (object) DBNull.Value);
		parameters[Columns.MultiplexerType.ToString()].Value =
			(MultiplexerType == null ? DBNull.Value:(object)(short)MultiplexerType);
	}
#endregion
}

/// <summary>
/// Column names must be kept in-sync with the column name properties. Also, note the column
/// list naming convention.
/// 
/// <code>Gateway columns for operations:
/// Columns = The full table column list, including the unique ID
/// NonIdColumns = The column list, excluding the unique ID
/// UpdateColumns = The columns that may be updated.
///
/// ID = The primary key or unique ID column
/// Modified = modification timestamp column name property</code></summary>
public class Gateways : PgTable<Gateway, short>
{
	#region Fields
	private NpgsqlCommand getBySerialNumber;

	private bool cleanupNeed;
	#endregion

	public Gateways()
	{
		// The WHERE clause is added after the base select, and any ORDER BY is removed first.
		// Without that, the WHERE would follow the ORDER BY and the SQL would be invalid.
		getBySerialNumber = new NpgsqlCommand(
			Regex.Replace(rows.CommandText, "ORDER BY.*", string.Empty) +
			string.Format(" WHERE {0} = @{0}", schema.SerialNumberName));
		getBySerialNumber.Parameters.Add(new NpgsqlParameter(schema.SerialNumberName, DbType.Int32));

		cleanupNeed = false;
	}

	public Gateway GetBySerialNumber(int serialNumber)
	{
		getBySerialNumber.Parameters[schema.SerialNumberName].Value = serialNumber;
		// Only the first match is returned. The UNIQUE constraint on SerialNumber allows at most
		// one.
		foreach (Gateway resultant in new rowReader(getBySerialNumber))
		{
			return resultant;
		}

		// If nothing matches, a blank Gateway is returned instead of null, with Port ==
		// short.MinValue.
		return new Gateway();
	}

	/// <summary>
	/// Records whether any queued action deletes gateways, so orphaned check-in states can be
	/// cleaned up once the commit is done.
	/// </summary>
	protected override void preCommit(NpgsqlConnection committer, NpgsqlTransaction xaction)
	{
		foreach (PgTableActionDetails<Gateway, short> details in actionsToTake)
		{
			switch (details.Action)
			{
			case PgTableActions.Delete:
			case PgTableActions.DeleteAll:
			case PgTableActions.DeleteByForeignId:
				cleanupNeed = true;
				break;
			}
			// One delete is enough to require cleanup, so the scan stops early.
			if (cleanupNeed) break; // It matters not how many times.
		}
	}

	/// <summary>
	/// Cleanup runs only after a successful commit. The flag is reset whatever the outcome, so a
	/// failed commit does not carry it over to the next one.
	/// </summary>
	protected override void postCommit(bool success)
	{
		if (success && cleanupNeed)
		{
			PgTables.CheckInStates.CleanUp(CheckInState.Kinds.Gateway, true);
		}

		cleanupNeed = false;
	}

	public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction)
	{
		if (version < SchemaVersions.Original)
		{
			// NetworkModel must already exist here because of the REFERENCES clause, so its
			// SchemaCheck has to run before this one.
			new NpgsqlCommand(@"CREATE TABLE Gateway (
                                        MultiplexerPort SMALLINT NOT NULL PRIMARY KEY,
                                        Modified TIMESTAMP NOT NULL DEFAULT now(),
                                        NetworkModelID SMALLINT NOT NULL REFERENCES NetworkModel(ID),
                                        SerialNumber INT NULL UNIQUE);", committer, xaction).ExecuteNonQuery();
			new NpgsqlCommand(
				"CREATE INDEX Gateway_SerialNumber ON Gateway(SerialNumber);",
				committer, xaction).ExecuteNonQuery();
			new NpgsqlCommand(
				"CREATE INDEX Gateway_NetworkModelID ON Gateway(NetworkModelID);",
				committer, xaction).ExecuteNonQuery();
		}

		// The added columns are nullable, so rows from older schemas read back with null driver
		// settings.
		if (version < SchemaVersions.V11_0_boundary)
		{
			new NpgsqlCommand("ALTER TABLE Gateway ADD COLUMN DriverKind SMALLINT NULL;", committer, xaction).ExecuteNonQuery();
			new NpgsqlCommand("ALTER TABLE Gateway ADD COLUMN DriverDevice TEXT NULL;", committer, xaction).ExecuteNonQuery();
			new NpgsqlCommand("ALTER TABLE Gateway ADD COLUMN MultiplexerType SMALLINT NULL;", committer, xaction).ExecuteNonQuery();
		}
	}
}
}
