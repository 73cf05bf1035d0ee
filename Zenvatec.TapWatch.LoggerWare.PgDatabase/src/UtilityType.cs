/*
 * Read-only mapping for a UtilityType lookup row. With empty ColumnNames, empty ColumnParameters
 * and a Fill that does nothing, the generic table code writes nothing for this type. Initialize
 * reads the four ReadOnlyColumns by position and turns NULL into Int16.MinValue or an empty
 * string.
 */
using System;
using System.Text;
using Npgsql;
using System.Data;



namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class UtilityType : IPgRow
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
    public string Category;
    public string TapWatch2Index;

    public UtilityType()
    {
      ID = Int16.MinValue;
      Name = String.Empty;
      Category = String.Empty;
      TapWatch2Index = String.Empty;
    }

    public void Defaults() { }
    public void Initialize(NpgsqlDataReader row)
    {
      // The ordinals follow the ReadOnlyColumns order, so the SELECT must list ID, Name, Category
      // and TapWatch2Index in that order.
      ID = row.IsDBNull(0) ? Int16.MinValue : row.GetInt16(0);
      Name = row.IsDBNull(1) ? String.Empty : row.GetString(1);
      Category = row.IsDBNull(2) ? String.Empty : row.GetString(2);
      TapWatch2Index = row.IsDBNull(3) ? String.Empty : row.GetString(3);
    }
    public void Fill(NpgsqlParameterCollection parameters) { }


    private enum ReadOnlyColumns { ID, Name, Category, TapWatch2Index }
  }
}
