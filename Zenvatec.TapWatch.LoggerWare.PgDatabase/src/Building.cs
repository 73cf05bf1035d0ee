/*
 * Maps one row of the Building table to fields and Npgsql parameters for the IPgRow contract. The
 * Columns enum supplies the writable column names, and its order matches both the reader ordinals
 * in Initialize and the parameters in ColumnParameters. ReadOnlyColumns holds Modified, which is
 * read but never written. Fill converts empty values to NULL before writes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using System.Text;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {

  public partial class Building : IPgRow {
    enum Columns {
      ID,
      Name,
      Note
    }

    enum ReadOnlyColumns {
      /// <summary>
      /// Its value 3 is the reader ordinal Initialize uses, right after the three writable columns
      /// ID, Name and Note.
      /// </summary>
      Modified = 3
    }

    // Columns
    public Guid ID;
    public string Name;
    public string Note;

    // Specialization required by IPgRow
    public Building() {
      ID = System.Guid.Empty;
      Name = string.Empty;
    }

    public string TableName { get { return this.GetType().Name; } }
    public string IdName { get { return Columns.ID.ToString(); } }

    /// <summary>
    /// Builds the child-table link column name from the table and key names, for example "Building"
    /// plus "ID" gives "BuildingID".
    /// </summary>
    private string foreignIdName { get { return TableName + IdName; } }

    public string[] ForeignIdNames {
      get  {
        // No ForeignIdNames; Have to include that anyway to be a correct PgRow.
        return new string[0];
      }
    }

    public string[] ColumnNames { get { return Enum.GetNames(typeof (Columns)); } }
    public string[] ReadOnlyColumnNames { get { return Enum.GetNames(typeof (ReadOnlyColumns)); } }

    /// <summary>
    /// Each property call builds a new parameter, so separate commands never share one parameter
    /// object.
    /// </summary>
    public NpgsqlParameter IdParameter { get { return new NpgsqlParameter(Columns.ID.ToString(), DbType.Guid); } }

    public NpgsqlParameter[] ColumnParameters {
      get {
        List<NpgsqlParameter> rVal = new List<NpgsqlParameter>();

        rVal.Add(IdParameter);
        rVal.Add(new NpgsqlParameter(Columns.Name.ToString(), DbType.String));
        rVal.Add(new NpgsqlParameter(Columns.Note.ToString(), DbType.String));

        return rVal.ToArray();
      }
    }

    /// <summary>
    /// Sets only the key, so a new row gets a fresh Guid before it is inserted.
    /// </summary>
    public void Defaults() {
      ID = Guid.NewGuid();
    }

    /// <summary>
    /// The ordinals assume the column order ColumnNames followed by ReadOnlyColumnNames. A NULL ID
    /// becomes Guid.Empty, and a NULL Modified becomes DateTime.MinValue.
    /// </summary>
    public void Initialize(NpgsqlDataReader row) {
      ID = row.IsDBNull(0) ? System.Guid.Empty : row.GetGuid(0);
      Name = row.IsDBNull(1) ? null : row.GetString(1);
      Note = row.IsDBNull(2) ? null : row.GetString(2);
Modified = row.IsDBNull(3) ? DateTime.MinValue : row.GetDateTime(3);
    }

    public void Fill(NpgsqlParameterCollection parameters) {
      // Fill looks up parameters by column name, so the command must already hold the ones that
      // ColumnParameters creates.
      parameters[Columns.ID.ToString()].Value = ID == Guid.Empty ? DBNull.Value : (object)ID; // Any Guid that = Guid.Empty is wrong on insert.
      // Null and empty strings are both sent as NULL.
      parameters[Columns.Name.ToString()].Value = (Name != null && Name.Length > 0) ? (object)Name : DBNull.Value;
      parameters[Columns.Note.ToString()].Value = (Note != null && Note.Length > 0) ? (object)Note : DBNull.Value;
    }
  }
}
