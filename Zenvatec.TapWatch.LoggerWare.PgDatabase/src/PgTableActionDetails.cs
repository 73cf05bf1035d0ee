/*
 * Bundles one table action with its id name and value, its row, an optional count and a modified
 * time.
 */
using System;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public struct PgTableActionDetails<T, K> where T : class, IPgRow, new() where K : struct {
        public PgTableActions? Action;
        public String          IdName;
        /// <summary>
        /// The struct constraint on K lets K? be Nullable&lt;K&gt;.
        /// </summary>
        public    K?           IdValue;
        public T               Row;
        public Int64?          Count;
        public DateTime        Modified;
    }
}
