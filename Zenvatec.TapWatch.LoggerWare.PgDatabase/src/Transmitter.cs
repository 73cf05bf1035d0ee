/*
 * Maps one Transmitter row to and from Npgsql and gives access to related rows. The order of the
 * Columns enum sets both the column names and their positions: Initialize reads ordinals 0 to 4 in
 * that order and then Modified at 5, and ColumnParameters builds one named parameter per column
 * for Fill to set. Sentinels stand for NULL in both directions: Guid.Empty, Int16.MinValue, serial
 * number 0 and a null or empty Location. The navigation members go through the shared PgTables
 * registry and query again on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Npgsql;
using System.Data;



namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class Transmitter : IPgRow
  {
    /// <summary>
    /// The table name comes from the class name, so renaming the class changes which SQL table is
    /// used.
    /// </summary>
    public string TableName { get { return this.GetType().Name; } }
    public string IdName { get { return Columns.ID.ToString(); } }
    public string SerialNumberName { get { return Columns.SerialNumber.ToString(); } }
    public string[] ForeignIdNames { get { return new string[] { Columns.MeterID.ToString(), Columns.TransmitterModelID.ToString() }; } }
    public string[] ColumnNames { get { return Enum.GetNames(typeof(Columns)); } }
    public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof(ReadOnlyColumns)); } }
    public NpgsqlParameter IdParameter { get { return new NpgsqlParameter(Columns.ID.ToString(), DbType.Guid); } }
    public NpgsqlParameter[] ColumnParameters
    {
      get
      {
        List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();
        parameters.Add(IdParameter);
        parameters.Add(new NpgsqlParameter(Columns.MeterID.ToString(), DbType.Guid));
        parameters.Add(new NpgsqlParameter(Columns.TransmitterModelID.ToString(), DbType.Int16));
        parameters.Add(new NpgsqlParameter(Columns.Location.ToString(), DbType.String));
        parameters.Add(new NpgsqlParameter(Columns.SerialNumber.ToString(), DbType.Int32));
        return parameters.ToArray();
      }
    }

    public Guid ID { get; set; }
    public Guid MeterID;
    public short TransmitterModelID;
    public string Location;

    /// <summary>
    /// These sentinels make a new, unread row write NULL for every column through Fill.
    /// </summary>
    public Transmitter()
    {
      ID = Guid.Empty;
      MeterID = Guid.Empty;
      TransmitterModelID = Int16.MinValue;
      SerialNumber = 0;
    }

    /// <summary>
    /// Model 5 is the row seeded in TransmitterModels with system code Ex1501.
    /// </summary>
    public void Defaults()
    {
      ID = Guid.NewGuid();
      TransmitterModelID = 5; // Default the model to Ex1501
    }
    /// <summary>
    /// Values are read by position, so the SELECT must list the columns in Columns order followed
    /// by Modified.
    /// </summary>
    public void Initialize(NpgsqlDataReader row)
    {
      ID = row.IsDBNull(0) ? Guid.Empty : row.GetGuid(0);
      MeterID = row.IsDBNull(1) ? Guid.Empty : row.GetGuid(1);
      TransmitterModelID = row.IsDBNull(2) ? Int16.MinValue : row.GetInt16(2);
      Location = row.IsDBNull(3) ? null : row.GetString(3);
      SerialNumber = row.IsDBNull(4) ? 0 : row.GetInt32(4);
      Modified = row.IsDBNull(5) ? DateTime.MinValue : row.GetDateTime(5);
    }
    /// <summary>
    /// Parameters are looked up by name, so the collection must hold the set built by
    /// ColumnParameters. Because 0 means NULL, a serial number of 0 can never be stored.
    /// </summary>
    public void Fill(NpgsqlParameterCollection parameters)
    {
      parameters[Columns.ID.ToString()].Value = ID == Guid.Empty ? DBNull.Value : (object)this.ID;
      parameters[Columns.MeterID.ToString()].Value = MeterID == Guid.Empty ? DBNull.Value : (object)this.MeterID;
      parameters[Columns.TransmitterModelID.ToString()].Value = TransmitterModelID == Int16.MinValue ? DBNull.Value : (object)this.TransmitterModelID;
      parameters[Columns.Location.ToString()].Value = string.IsNullOrEmpty(Location) ? DBNull.Value : (object)this.Location;
      parameters[Columns.SerialNumber.ToString()].Value = SerialNumber == 0 ? DBNull.Value : (object)this.SerialNumber;
    }

    public Meter Meter { get { return PgTables.Meters.GetById(MeterID); } }
    /// <summary>
    /// This ignores the transmitter's own fields and returns the first TapWatchProperty row in the
    /// table.
    /// </summary>
    public TapWatchProperty TapWatchProperty { get { return PgTables.TapWatchProperties.FirstOrDefault(); } }
    public TransmitterModel TransmitterModel { get { return PgTables.TransmitterModels.GetById(TransmitterModelID); } }

    public int SerialNumber { get; set; }
    /// <summary>
    /// Check-in states and exceptions are linked by SerialNumber rather than ID, so they follow the
    /// serial number when a transmitter row changes.
    /// </summary>
    public CheckInState NewCheckInState() { CheckInState row = PgTables.CheckInStates.New(); row.SerialNumber = SerialNumber; row.Kind = CheckInState.Kinds.Transmitter; return row; }
    public CheckInState CheckInState { get { return PgTables.CheckInStates.GetById(SerialNumber); } }
    public void DeleteCheckInState() { PgTables.CheckInStates.DeleteById(SerialNumber); }
    public Exception NewException() { Exception row = PgTables.Exceptions.New(); row.SerialNumber = SerialNumber; row.Kind = Exception.Kinds.Transmitter; return row; }
    public IEnumerable<long> ExceptionIDs { get { return PgTables.Exceptions.GetIdsByForeignId(SerialNumberName, SerialNumber); } }
    public long ExceptionCount { get { return PgTables.Exceptions.GetCountByForeignId(SerialNumberName, SerialNumber); } }
    public IEnumerable<Exception> Exceptions { get { return PgTables.Exceptions.GetByForeignId(SerialNumberName, SerialNumber); } }
    public void DeleteExceptions() { PgTables.Exceptions.DeleteByForeignId(SerialNumberName, SerialNumber); }

    public DateTime Modified { get; internal set; }
    private enum Columns { ID, MeterID, TransmitterModelID, Location, SerialNumber }
    /// <summary>
    /// The explicit 5 puts Modified right after the five Columns entries, matching the ordinal
    /// Initialize reads.
    /// </summary>
    private enum ReadOnlyColumns { Modified = 5 }
  }
}
