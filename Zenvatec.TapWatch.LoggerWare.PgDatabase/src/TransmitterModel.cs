/*
 * Read-only mapping for a TransmitterModel lookup row. ColumnNames and ColumnParameters are empty
 * and Fill does nothing, so the generic table code has no columns to write. All six fields come in
 * through ReadOnlyColumns by position, and a NULL becomes Int16.MinValue, Int32.MinValue or an
 * empty string.
 */
using System;
using System.Text;
using Npgsql;
using System.Data;



namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class TransmitterModel : IPgRow
  {
    public string TableName { get { return this.GetType().Name; } }
    public string IdName { get { return ReadOnlyColumns.ID.ToString(); } }
    public string[] ForeignIdNames { get { return new string[] { }; } }
    public string[] ColumnNames { get { return new string[] { }; } }
    public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof(ReadOnlyColumns)); } }
    public NpgsqlParameter IdParameter { get { return new NpgsqlParameter(ReadOnlyColumns.ID.ToString(), DbType.Int16); } }
    public NpgsqlParameter[] ColumnParameters { get { return new NpgsqlParameter[] { }; } }

    public short ID;
    public string Name;
    public double PulsesPerCount;
    public string TapWatch2Index;
    public string SystemCode;
    public string SystemMarket;

    public TransmitterModel()
    {
      ID = Int16.MinValue;
      Name = String.Empty;
      // The Int32.MinValue sentinel is stored in a double field; Initialize reads the column as an
      // int and widens it.
      PulsesPerCount = Int32.MinValue;
      TapWatch2Index = String.Empty;
      SystemCode = String.Empty;
      SystemMarket = String.Empty;
    }

    public void Defaults() { }
    /// <summary>
    /// Ordinal 5, SystemMarket, exists only once the TransmitterSystemMarket upgrade has run, so
    /// the SELECT must include it.
    /// </summary>
    public void Initialize(NpgsqlDataReader row)
    {
      ID = row.IsDBNull(0) ? Int16.MinValue : row.GetInt16(0);
      Name = row.IsDBNull(1) ? String.Empty : row.GetString(1);
      PulsesPerCount = row.IsDBNull(2) ? Int32.MinValue : row.GetInt32(2);
      TapWatch2Index = row.IsDBNull(3) ? String.Empty : row.GetString(3);
      SystemCode = row.IsDBNull(4) ? String.Empty : row.GetString(4);
      SystemMarket = row.IsDBNull(5) ? String.Empty : row.GetString(5);
    }
    public void Fill(NpgsqlParameterCollection parameters) { }


    private enum ReadOnlyColumns { ID, Name, PulsesPerCount, TapWatch2Index, SystemCode, SystemMarket }
  }
}
