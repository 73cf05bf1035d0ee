/*
 * Maps one row of the TapWatchCommand table to an object and back through the IPgRow members.
 * Columns fixes the order and names of the writable columns, ColumnParameters builds one named
 * Npgsql parameter per column, Fill copies the fields into those parameters by name, and
 * Initialize reads a data reader row by position. Empty values (Guid.Empty, empty Username, null
 * Code, Result or Data) are written as database NULL. NULL columns read back as those same values.
 * Modified is only ever read, never written.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Npgsql;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
	public class TapWatchCommand : IPgRow
  {
    /// <summary>
    /// Stored by number in the Code column; a row with a null Code is left out of both counts in
    /// TapWatchCommands.
    /// </summary>
    public enum Codes : int
    {
      Announce           = 0,
      StopLoggerWare     = 1,
      StartLoggerWare    = 2,
      BlankLoggerWare    = 3,
      WriteCheckinState  = 4,
      SetDateTime        = 5,
      AdjustDateTime     = 6
    }

    /// <summary>
    /// InProgress is 0, so a stored InProgress still counts as completed for the count query in
    /// TapWatchCommands, which only tests Result IS NOT NULL.
    /// </summary>
    public enum Results : int
    {
      InProgress         = 0,
      Success            = 1,
      Failure            = 2
    }


		/// <summary>
		/// ID stays Guid.Empty, so Fill sends NULL for it until Defaults or Initialize assigns one;
		/// Code, Result and Data are left null.
		/// </summary>
		public TapWatchCommand()
		{
			this.ID                                = Guid.Empty;
      this.Username                          = String.Empty;
    }

		/// <summary>
		/// Names become parameter names through ToString, and the ordinals 0 to 4 are the reader
		/// positions Initialize uses, so reordering members shifts both.
		/// </summary>
		enum Columns : int
		{
      ID,
      Username,
      Code,
			Result    ,
			Data
		} ;

		enum ReadOnlyColumns : int
		{
			/// <summary>
			/// The value 5 continues the Columns numbering and matches reader position 5 in
			/// Initialize; it sits apart from Columns because Fill never writes it.
			/// </summary>
			Modified = 5
		} ;

    public Guid                        ID                                                             ;
    public string                      Username                                                       ;

    public Codes?                      Code                                                           ;
    public Results?                    Result                                                         ;
    /// <summary>
    /// Null is written as NULL, but an empty list is written as a zero-length byte array.
    /// </summary>
    public List<byte>                  Data                                                           ;

    public DateTime                    Modified                { get; internal set; }

    #region IPgRow Members

    /// <summary>
    /// Taken from the runtime type name, which here is TapWatchCommand, the table created in
    /// TapWatchCommands.SchemaCheck.
    /// </summary>
    public string                      TableName                             => this.GetType().Name                                      ;
		public string                      IdName                                => Columns.ID.ToString()                                    ;
		public string[]                    ForeignIdNames                        => new string[] {}                                          ;
		public string[]                    ColumnNames                           => Enum.GetNames(typeof(Columns    ))                       ;
    public string[]                    ReadOnlyColumnNames                   => Enum.GetNames(typeof(ReadOnlyColumns))                       ;
		public NpgsqlParameter             IdParameter                           => new NpgsqlParameter(Columns.ID.ToString(), DbType.Guid)  ;
    /// <summary>
    /// Each call builds new parameter objects in Columns order, each named after its Columns member
    /// so Fill can find them by name.
    /// </summary>
    public NpgsqlParameter[]           ColumnParameters                      { get {
																																			 List<NpgsqlParameter> columnParameters = new List<NpgsqlParameter>();
																																			 columnParameters.Add(IdParameter);
																																			 columnParameters.Add(new NpgsqlParameter(Columns.Username  .ToString(), DbType.String));
																																			 columnParameters.Add(new NpgsqlParameter(Columns.Code     .ToString(), DbType.Int32 ));
																																			 columnParameters.Add(new NpgsqlParameter(Columns.Result   .ToString(), DbType.Int32 ));
																																			 columnParameters.Add(new NpgsqlParameter(Columns.Data     .ToString(), DbType.Binary));
																																			 return columnParameters.ToArray();
																																		 }
                                                                     }

		/// <summary>
		/// Assigns a fresh random ID so Fill no longer sends NULL for it; Code, Result and Data
		/// keep their current values.
		/// </summary>
		public void                        Defaults()
		{
			this.ID                                = Guid.NewGuid();
      this.Username                          = String.Empty;
    }

		/// <summary>
		/// Reads by position, so the query must return ID, Username, Code, Result, Data, Modified
		/// in that order. Code and Result are read as 16-bit values to match the SMALLINT columns
		/// and then cast to the enums. An out-of-range number such as 9 becomes an undefined enum
		/// value rather than an error.
		/// </summary>
		public void                        Initialize(NpgsqlDataReader row)
    {
			this.ID                                = row.IsDBNull(0) ? Guid.Empty      : row.GetGuid    (0)                                         ;
      this.Username                          = row.IsDBNull(1) ? String.Empty    : row.GetString  (1)                                         ;
      this.Code                              = row.IsDBNull(2) ? (Codes  ?)null  : (Codes)row.GetInt16(2)                                     ;
      this.Result                            = row.IsDBNull(3) ? (Results?)null  : (Results)row.GetInt16(3)                                   ;
      // The byte array from the reader is copied into a new list.
      this.Data                              = row.IsDBNull(4) ? null            : new List<Byte>((Byte[])row[4])                             ;
			this.Modified                          = row.IsDBNull(5) ? DateTime.MinValue : row.GetDateTime(5);
		}

    public void                        Fill(NpgsqlParameterCollection parameters)
    {
			// Each NULL-able field maps its empty marker to DBNull; for example, an ID of
			// Guid.Empty is sent as NULL.
			parameters[Columns.ID                                .ToString()].Value      = this.ID        == Guid.Empty       ? (object)DBNull.Value : this.ID;
      // Both null and empty strings are sent as NULL.
      parameters[Columns.Username                          .ToString()].Value      = String.IsNullOrEmpty(this.Username) ? (object)DBNull.Value : this.Username;
      // The enum is passed as its number into an Int32 parameter.
      parameters[Columns.Code                              .ToString()].Value      = this.Code      == null             ? (object)DBNull.Value : (int)this.Code;
      parameters[Columns.Result                            .ToString()].Value      = this.Result    == null             ? (object)DBNull.Value : (int)this.Result;
      parameters[Columns.Data                              .ToString()].Value      = this.Data      == null             ? (object)DBNull.Value : this.Data.ToArray();
    }
    #endregion
  }
}
