/*
 * Holds one row of a table that is read but never written from here. Initialize fills the five
 * fields by column position, while the write side reports no columns, builds no parameters and
 * fills nothing. Values missing in the row fall back to the same sentinels the constructor sets.
 */
using System;
using System.Data;
using System.Text;
using Npgsql;

using Zenvatec.TapWatch.LoggerWare.PgDatabase;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public class MeterModel : IPgRow {
        #region Constructors

        /// <summary>
        /// The sentinels are MinValue for the numbers, NaN for CountFactor and empty strings for
        /// text; test CountFactor with Double.IsNaN, since NaN never equals itself.
        /// </summary>
        public MeterModel() {
            ID = Int16.MinValue;
            Name = String.Empty;
            CountFactor = Double.NaN;
            TapWatch2Index = Int32.MinValue;
            UtilityTypeCode = String.Empty;
        }

        #endregion

        #region IPgRow Members

        public string TableName {
            get {
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// The id column name comes from ReadOnlyColumns, because every column of this table is
        /// read-only here.
        /// </summary>
        public string IdName {
            get {
                return ReadOnlyColumns.ID.ToString();
            }
        }

        public string[] ForeignIdNames {
            get {
                return new string[] {};
            }
        }

        public string[] ColumnNames {
            get {
                return new string[] { };
            }
        }

        public string[] ReadOnlyColumnNames {
            get {
                return Enum.GetNames(typeof(ReadOnlyColumns));
            }
        }

        public NpgsqlParameter IdParameter {
            get {
                return new NpgsqlParameter(ReadOnlyColumns.ID.ToString(), DbType.Int16);
            }
        }

        public NpgsqlParameter[] ColumnParameters {
            get {
                return new NpgsqlParameter[] { };
            }
        }

        public void Defaults() { }

        /// <summary>
        /// Reads columns 0 to 4 in ReadOnlyColumns order; each NULL maps to the constructor's
        /// sentinel, so a row of NULLs cannot be told apart from a new object.
        /// </summary>
        public void Initialize(NpgsqlDataReader row) {
            ID = row.IsDBNull(0) ? System.Int16.MinValue : row.GetInt16(0);
            Name = row.IsDBNull(1) ? String.Empty : row.GetString(1);
            CountFactor = row.IsDBNull(2) ? Double.NaN : row.GetDouble(2);
            TapWatch2Index = row.IsDBNull(3) ? Int32.MinValue : row.GetInt32(3);
            UtilityTypeCode = row.IsDBNull(4) ? String.Empty : row.GetString(4);
        }

        public void Fill(NpgsqlParameterCollection parameters) { }

        #endregion

        #region Fields

        #region Read Only Columns

        private enum ReadOnlyColumns {
            ID,
            Name,
            CountFactor,
            TapWatch2Index,
            UtilityTypeCode
        }

        public Int16 ID;
        public String Name;
        public Double CountFactor;
        public Int32 TapWatch2Index;        // TapWatch 2 contant for comparing against XML-parsed model name. 
        public String UtilityTypeCode;

        #endregion

        #endregion
    }
}
