/*
 * Maps one Unit row to and from Npgsql and links it to its building and its meters. Initialize
 * reads ID, BuildingID and Name by position and then Modified at ordinal 3, while Fill writes
 * Guid.Empty and an empty Name as NULL. The meter members pass a foreign-key column name built
 * from this table's name and ID column to the shared Meters table in PgTables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Npgsql;
using System.Data;



namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class Unit : IPgRow
  {
    public string TableName { get { return this.GetType().Name; } }
    public string IdName { get { return Columns.ID.ToString(); } }
    public string[] ForeignIdNames { get { return new string[] { Columns.BuildingID.ToString() }; } }
    /// <summary>
    /// Resolves to "UnitID", the Meter column that links a meter to this unit; NewMeter sets the
    /// same field.
    /// </summary>
    private string foreignIdName { get { return TableName + IdName; } }
    public string[] ColumnNames { get { return Enum.GetNames(typeof(Columns)); } }
    public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof(ReadOnlyColumns)); } }
    public NpgsqlParameter IdParameter { get { return new NpgsqlParameter(Columns.ID.ToString(), DbType.Guid); } }
    public NpgsqlParameter[] ColumnParameters
    {
      get
      {
        List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();
        parameters.Add(IdParameter);
        parameters.Add(new NpgsqlParameter(Columns.BuildingID.ToString(), DbType.Guid));
        parameters.Add(new NpgsqlParameter(Columns.Name.ToString(), DbType.String));
        return parameters.ToArray();
      }
    }

    public Guid ID;
    public Guid BuildingID;
    public string Name;

    public Unit()
    {
      ID = Guid.Empty;
      BuildingID = Guid.Empty;
    }

    public void Defaults() { ID = Guid.NewGuid(); }
    /// <summary>
    /// Positions must follow Columns order and then Modified, as the explicit 3 in ReadOnlyColumns
    /// records.
    /// </summary>
    public void Initialize(NpgsqlDataReader row)
    {
      ID = row.IsDBNull(0) ? Guid.Empty : row.GetGuid(0);
      BuildingID = row.IsDBNull(1) ? Guid.Empty : row.GetGuid(1);
      Name = row.IsDBNull(2) ? null : row.GetString(2);
      Modified = row.IsDBNull(3) ? DateTime.MinValue : row.GetDateTime(3);
    }
    public void Fill(NpgsqlParameterCollection parameters)
    {
      parameters[Columns.ID.ToString()].Value = ID == Guid.Empty ? DBNull.Value : (object)this.ID;
      parameters[Columns.BuildingID.ToString()].Value = BuildingID == Guid.Empty ? DBNull.Value : (object)this.BuildingID;
      // An empty name is written as NULL, just like a null one.
      parameters[Columns.Name.ToString()].Value = string.IsNullOrEmpty(this.Name) ? DBNull.Value : (object)this.Name;
    }

    public Building Building { get { return PgTables.Buildings.GetById(BuildingID); } }
    public Meter NewMeter() { Meter row = PgTables.Meters.New(); row.UnitID = ID; return row; }
    public IEnumerable<Guid> MeterIDs { get { return PgTables.Meters.GetIdsByForeignId(foreignIdName, ID); } }
    public long MeterCount { get { return PgTables.Meters.GetCountByForeignId(foreignIdName, ID); } }
    public IEnumerable<Meter> Meters { get { return PgTables.Meters.GetByForeignId(foreignIdName, ID); } }
    public void DeleteMeters() { PgTables.Meters.DeleteByForeignId(foreignIdName, ID); }

    public DateTime Modified { get; internal set; }
    private enum Columns { ID, BuildingID, Name }
    private enum ReadOnlyColumns { Modified = 3 }
  }
}
