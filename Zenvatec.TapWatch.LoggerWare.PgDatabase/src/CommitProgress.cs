/*
 * Delegate type for a callback that receives a table action, its id, row and counts.
 */
using System;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public delegate void CommitProgress(
        PgTableActions? action, string idName, Object idValue, Object row, Int64? count, Int64 affected );
}
