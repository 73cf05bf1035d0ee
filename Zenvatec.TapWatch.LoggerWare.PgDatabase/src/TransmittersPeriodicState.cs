/*
 * Maps one row of the TransmittersPeriodicState table: a period number key, a period timestamp,
 * and a list of per-transmitter Read records. The Read records are stored as gzip-compressed XML
 * in a single binary column. Fill serializes the list as a Read[] with XmlSerializer into a
 * GZipStream, and Initialize reverses the process. Both switch the thread culture to the
 * configured XmlCulture while they work, so the LastHeard text is written and parsed with the same
 * culture. Int64.MinValue and DateTime.MinValue mark NULL in both directions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Xml.Serialization;
using Npgsql;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
	/// <summary>
	/// Summary description for TransmittersPeriodicState.
	/// </summary>
	public class TransmittersPeriodicState : IPgRow
	{
	  /// <summary>
	  /// One transmitter's state for the period; its public fields become XML elements inside the
	  /// serialized array.
	  /// </summary>
	  public class Read
	  {
      public string  BuildingName               ;
	    public string  UnitName                   ;
	    public string  MeterConnection            ;
	    public string  MeterUtilityType           ;
	    public string  MeterSerialNumber          ;
      public string  Model                      ;
      public int     SerialNumber               ;
      public int?    FirstHop                   ;
      public short?  HopCount                   ;
	    public int     SubmeterCount              ;
	    public short   FlowCount                  ;
	    public bool    IsTamper                   ;
	    public bool    IsBatteryLow               ;
	    public bool    IsReset                    ;
	    public bool    IsInactive                 ;
	    public bool    IsRapid                    ;
	    public bool    IsAsleep                   ;
      public short?  RfSignalLevel              ;
      public short?  RfSignalMargin             ;
      /// <summary>
      /// Excluded from XML; XmlLastHeard carries its value instead.
      /// </summary>
      [XmlIgnore]     public DateTime  LastHeard                ;
	    public bool    HadExceptionDuringPeriod   ;
	    public double  InitialMeterReading        ;

      /// <summary>
      /// Formats with the current culture's default format, which drops fractions of a second, and
      /// parses with DateTime.Parse in the current culture. This is why Fill and Initialize set
      /// XmlCulture first: a day-first culture reading a month-first string would swap day and
      /// month or throw.
      /// </summary>
      [XmlElement("LastHeard")]
	    public                                   string XmlLastHeard       { get { return LastHeard.ToString()   ; } set { LastHeard    = DateTime.Parse(value); } }

	  }

    enum Columns : int
    {
      PeriodNumber,
      Period,
      Reads
    };

    /// <summary>
    /// The value 3 continues the Columns numbering and matches the reader position Initialize reads
    /// Modified from.
    /// </summary>
    enum ReadOnlyColumns : int
    {
      Modified = 3
    };

    /// <summary>
    /// MinValue marks "not yet assigned"; Fill sends it as NULL.
    /// </summary>
    public    long                              PeriodNumber      { get; internal set;      }
    public    DateTime                          Period                                      ;
    public    DateTime                          Modified          { get; internal set;      }
	  public    List<Read>                        Reads                                       ;

	  public TransmittersPeriodicState()
		{
      this.PeriodNumber                      = Int64.MinValue;
			this.Period                            = DateTime.MinValue;

			// Starts empty, and Fill sends an empty list as NULL.
			this.Reads                             = new List<Read>();
		}

    #region IPgRow Members

    public string                      TableName                => this.GetType().Name                            ;
    public string                      IdName                   => Columns.PeriodNumber.ToString()                ;
    public string[]                    ForeignIdNames           => new string[] {}                                ;
    public string[]                    ColumnNames              => Enum.GetNames(typeof(Columns    ))             ;
    public string[]                    ReadOnlyColumnNames      => Enum.GetNames(typeof(ReadOnlyColumns))             ;
		public NpgsqlParameter             IdParameter              => new NpgsqlParameter(Columns.PeriodNumber.ToString(), DbType.Int64);
	  public NpgsqlParameter[]           ColumnParameters         { get {
																												   List<NpgsqlParameter> columnParameters = new List<NpgsqlParameter>();
																												   columnParameters.Add(IdParameter);
																												   columnParameters.Add(new NpgsqlParameter(Columns.Period       .ToString(), DbType.DateTime));
																												   columnParameters.Add(new NpgsqlParameter(Columns.Reads        .ToString(), DbType.Binary  )); // Should be gzipped XML.
																												   return columnParameters.ToArray();
																												 }
																												 }

		/// <summary>
		/// Stamps the period with the current UTC time; PeriodNumber is left unchanged.
		/// </summary>
		public void                        Defaults()
		{
      this.Period   = DateTime.UtcNow;
		}

		/// <summary>
		/// Reads by position: PeriodNumber 0, Period 1, Reads 2, Modified 3.
		/// </summary>
		public void                        Initialize(NpgsqlDataReader row)
    {
      this.PeriodNumber       = row.IsDBNull(0) ? Int64          .MinValue : row.GetInt64    (0)            ;
      this.Period             = row.IsDBNull(1) ? DateTime       .MinValue : row.GetDateTime (1)            ;
      this.Modified           = row.IsDBNull(3) ? DateTime       .MinValue : row.GetDateTime (3)            ;

			// A NULL Reads column gives an empty list rather than null.
			if (row.IsDBNull(2))
				this.Reads = new List<Read>();
			else
			{
				// First, we must setup the culture to ensure consistency in conversions...
				System.Globalization.CultureInfo prevCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				// The culture is switched so that XmlLastHeard parses LastHeard the same way Fill
				// wrote it.
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(Properties.Settings.Default.XmlCulture);

				// Next, unzip the GZipped XML...
				MemoryStream        unzippedStream   = new MemoryStream((Byte[])row[2]);
				GZipStream          unzipper         = new GZipStream(unzippedStream, CompressionMode.Decompress);
				// ...Finally, deserialize it.
				XmlSerializer       serializer       = new XmlSerializer(typeof(Read[]));
				// Deserializes straight from the decompressing stream and copies the resulting
				// array into a list.
				this.Reads                             = new List<Read>((Read[])serializer.Deserialize(unzipper));

				// Don't forget to restore the culture!
				System.Threading.Thread.CurrentThread.CurrentCulture = prevCulture;
			}
		}

    public void                        Fill(NpgsqlParameterCollection parameters)
    {
      // PeriodNumber and Period send NULL when they still hold their MinValue markers.
      parameters[Columns.PeriodNumber.ToString()].Value   = this.PeriodNumber                                                               == Int64.MinValue       ? (object)DBNull.Value : this.PeriodNumber;
      parameters[Columns.Period      .ToString()].Value   = this.Period                                                                     == DateTime.MinValue    ? (object)DBNull.Value : this.Period;

			// We'll set the current culture to the configured XML culture when filling the parameters in,
			// then reset it after.
			// Calling the ToString() method without any additional cultural info uses the current culture info.

			System.Globalization.CultureInfo prevCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// XmlLastHeard calls ToString with no culture, so the thread culture set here decides
			// the written date format.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(Properties.Settings.Default.XmlCulture);
			MemoryStream        zippable         = new MemoryStream();
			Stream              zipper           = new GZipStream(zippable, CompressionMode.Compress);
			XmlSerializer       serializer       = new XmlSerializer(typeof(Read[]));
			serializer.Serialize(zipper, this.Reads.ToArray());
			// Closing the gzip stream flushes the compressed trailer into zippable;
			// MemoryStream.ToArray still works after the stream is closed.
			zipper.Close();
		// The list is compressed even when empty, but an empty list is sent as NULL and the bytes
		// are discarded.
		parameters[Columns.Reads        .ToString()].Value   = this.Reads.Count                                                                != 0                    ? (object)zippable.ToArray() : DBNull.Value;
			// Restore culture to previous since it was changed.
			System.Threading.Thread.CurrentThread.CurrentCulture = prevCulture;
    }
    #endregion
  }
}
