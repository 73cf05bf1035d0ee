/*
 * Extends PgTable into an append-only log table whose rows are keyed by numeric IDs that the
 * database assigns. The constructor removes the ID from the base insert and builds fixed commands.
 * Some fetch rows or IDs newer than a threshold, some fetch ones a caller does not yet have, and
 * one trims old rows. Select methods fill parameters on those shared commands, so calls are not
 * independent while results are still being read. DeleteOlder only queues an action, and the
 * preCommit, otherAction and postCommit hooks bind, run and unbind the delete command.
 */
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
  public class PgLogTable<T, K> : PgTable<T, K>
  where T : class, IPgRow, new()
  where K : struct

  // This is a special object that represents Log Tables.
  // Additions only and only for log tables! no updates or modifcations.

  {
    readonly string limitName = "Limit";
    readonly string alreadyHaveName = "AlreadyHave";

    #region Construction
    public PgLogTable() : base()
    {
      schema = new T();

      // For Building the result would be " ID, Name, Note, Modified", with the trailing comma
      // trimmed.
      string rowText = string.Empty;
      foreach (var item in schema.ColumnNames) { rowText += string.Format(" {0},", item); }
      foreach (var item in schema.ReadOnlyColumnNames) { rowText += string.Format(" {0},", item); }
      rowText = rowText.TrimEnd(new char[] { ',' });

      NpgsqlParameter limitParameter() => new NpgsqlParameter(limitName, DbType.Int64);
      NpgsqlParameter alreadyHaveParameter() => new NpgsqlParameter(alreadyHaveName, NpgsqlTypes.NpgsqlDbType.Array | NpgsqlTypes.NpgsqlDbType.Bigint);

      // Removes the leading ID column and its @ID value from the insert, for example "(ID, Name"
      // becomes "(Name", so the database assigns the key. This only matches when ID is the first
      // entry after the parenthesis.
      insert.CommandText = Regex.Replace(insert.CommandText, string.Format(@"\( *{0} *,", schema.IdName), "(");
      insert.CommandText = Regex.Replace(insert.CommandText, string.Format(@"\( *@{0} *,", schema.IdName), "(");

      { var format = "SELECT {1} FROM {0} WHERE ({2} > @{2}) ORDER BY {2} DESC LIMIT @{3}";
        newerIds = new NpgsqlCommand(string.Format(format, schema.TableName, schema.IdName, schema.IdName, limitName));
        newerIds.Parameters.AddRange(new NpgsqlParameter[] { schema.IdParameter, limitParameter() });

        // The count variant cuts everything from ORDER BY onward, leaving only the WHERE filter
        // and no limit parameter.
        newerCount = new NpgsqlCommand(string.Format(Regex.Replace(format, @"ORDER BY.*", string.Empty), schema.TableName, @"count(1)", schema.IdName));
        newerCount.Parameters.Add(schema.IdParameter);

        newer = new NpgsqlCommand(string.Format(format, schema.TableName, rowText, schema.IdName, limitName));
        newer.Parameters.AddRange(new NpgsqlParameter[] { schema.IdParameter, limitParameter() });
      }

      { var format = "SELECT {1} FROM {0} WHERE ({2} <> ALL (@{3})) ORDER BY {2} DESC LIMIT @{4}";
        missingIds = new NpgsqlCommand(string.Format(format, schema.TableName, schema.IdName, schema.IdName,alreadyHaveName, limitName));
        missingIds.Parameters.AddRange(new NpgsqlParameter[] { alreadyHaveParameter(), limitParameter() });

        missingCount = new NpgsqlCommand(string.Format(Regex.Replace(format, @"ORDER BY.*", string.Empty), schema.TableName, "count(1)", schema.IdName,alreadyHaveName));
        missingCount.Parameters.AddRange(new NpgsqlParameter[] { alreadyHaveParameter() });

        missing = new NpgsqlCommand(string.Format(format, schema.TableName, rowText, schema.IdName,alreadyHaveName, limitName));
        missing.Parameters.AddRange(new NpgsqlParameter[] { alreadyHaveParameter(), limitParameter() });
      }

      // The inner query takes the newest @Limit IDs, and the middle query picks the smallest of
      // them. Every older row is deleted. With IDs 1 to 10 and limit 3, the cutoff is 8 and IDs 1
      // to 7 go. A limit of 0 gives no cutoff row, so the comparison with NULL deletes nothing.
      older = new NpgsqlCommand(string.Format("DELETE FROM {0} WHERE {1} <(SELECT {1} FROM (SELECT {1} FROM {0} ORDER BY {1} DESC LIMIT @{2}) AS Newest ORDER BY {1} ASC LIMIT 1)", schema.TableName, schema.IdName, limitName));
      older.Parameters.Add(limitParameter());
    }
    NpgsqlCommand newerIds;
    NpgsqlCommand newerCount;
    NpgsqlCommand newer;
    NpgsqlCommand missingIds;
    NpgsqlCommand missingCount;
    NpgsqlCommand missing;
    NpgsqlCommand older;
    #endregion

    #region Selection
    public IEnumerable<K> GetNewerIds(long threshold, int limit)
    {
      newerIds.Parameters[schema.IdName].Value = threshold;
      // A limit of 0 is replaced by the Count member, meaning no practical cap.
      newerIds.Parameters[limitName].Value = (limit == 0 ? Count : limit);
      return new idReader(newerIds, schema.IdName);
    }
    public long GetNewerCount(long threshold)
    {
      newerCount.Parameters[schema.IdName].Value = threshold;
      return (long)singleReader(newerCount);
    }
    public IEnumerable<T> GetNewer(long threshold, int limit)
    {
      newer.Parameters[schema.IdName].Value = threshold;
      newer.Parameters[limitName].Value = (limit == 0 ? Count : limit);
      return new rowReader(newer);
    }
    public IEnumerable<K> GetMissingIds(List<long> alreadyHave, int limit)
    {
      // The parameter is typed as a bigint array, so the list is passed as a long[].
      missingIds.Parameters[alreadyHaveName].Value = alreadyHave.ToArray(); // have to pass an array.
      missingIds.Parameters[limitName].Value = (limit == 0 ? Count : limit);
      return new idReader(missingIds, schema.IdName);
    }
    public long GetMissingCount(List<long> alreadyHave)
    {
      missingCount.Parameters[alreadyHaveName].Value = alreadyHave.ToArray(); // have to pass an array.
      return (long)singleReader(missingCount);
    }
    public IEnumerable<T> GetMissing(List<long> alreadyHave, int limit)
    {
      missing.Parameters[alreadyHaveName].Value = alreadyHave.ToArray(); // have to pass an array.
      missing.Parameters[limitName].Value = (limit == 0 ? Count : limit);
      return new rowReader(missing);
    }
    #endregion

    #region Modifications
    /// <summary>
    /// The new keyword hides the base method rather than overriding it, so this throw only applies
    /// to calls made through a PgLogTable reference.
    /// </summary>
    public new void Update(T row) 
    {
      throw new InvalidOperationException("Can't update a log table!"); 
    }
    public new void UpdateModifiedById(DateTime modified, K value)
    {
      throw new InvalidOperationException("Can't update a log table!");
    }
    /// <summary>
    /// Nothing is deleted here. The count is queued and used as the keep-limit when otherAction
    /// runs during commit.
    /// </summary>
    public void DeleteOlder(int count)
    {
      if (readonlyTable) throw new InvalidOperationException("Can't delete from a read-only table!");
      actionsToTake.Add(new PgTableActionDetails<T, K>()
      {
        Action = PgTableActions.DeleteOlder,
        Count = count
      });

    }
    #endregion

    #region Deletions
    /// <summary>
    /// The older command needs the commit's connection and transaction before otherAction runs, so
    /// the deletion commits or rolls back with the rest.
    /// </summary>
    protected override void preCommit(NpgsqlConnection committer, NpgsqlTransaction xaction)
    {
      older.Connection = committer;
      older.Transaction = xaction;
    }
    protected override int otherAction(PgTableActionDetails<T, K> details)
    {
      // An action with no value is treated as Add, which falls to the default case and reports 0
      // rows affected.
      switch (details.Action ?? PgTableActions.Add)
      {
        case PgTableActions.DeleteOlder:
          older.Parameters[limitName].Value = details.Count;
          return older.ExecuteNonQuery();
        default:
          return 0;
      }
    }
    /// <summary>
    /// Clears the binding so the command keeps no reference to the finished connection or
    /// transaction, whether or not the commit succeeded.
    /// </summary>
    protected override void postCommit(bool success)
    {
      older.Transaction = null;
      older.Connection = null;
    }
    #endregion

  }
}
