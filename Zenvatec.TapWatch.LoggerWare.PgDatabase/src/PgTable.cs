/*
 * Generic base for a table gateway: T is a row type that describes its own columns, parameters and
 * reading, and K is its key type. The constructor turns the row's column lists into SQL command
 * objects once per table instance. Reads run at once, each on a fresh connection, through
 * singleReader or the single-use idReader and rowReader enumerators. Writes are only queued as
 * action records; CommitChanges replays the queue in order inside one transaction and then empties
 * it whether or not it succeeded. Derived tables hook in through preCommit, otherAction,
 * postCommit and SchemaCheck.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
  {
  /// <summary>
  /// This is the parent class of all the tables. It implements all the common queries and operations.
  /// </summary>
  public class PgTable<T, K> where T : class, IPgRow, new() where K : struct
    {
    #region Variables

    /// <summary>
    /// Template instance, used for its table name, column names and parameter objects.
    /// </summary>
    protected T schema;

    /// <summary>
    /// This doesn't usually get set, but it can when a table has no settable entries.
    /// </summary>
    protected Boolean readonlyTable;

    /// <summary>
    /// The command fields are built once and reused. Their Connection is set just before each use
    /// and cleared afterwards, so a command is bound to one connection at a time.
    /// </summary>
    protected NpgsqlCommand insert;

    protected NpgsqlCommand ids;
    
    protected NpgsqlCommand count;

    protected NpgsqlCommand rows;

    protected NpgsqlCommand modifiedRows;

    protected NpgsqlCommand getById;

    protected NpgsqlCommand getModifiedById;

    protected Dictionary<String, NpgsqlCommand> getIdsByForeignId;

    protected Dictionary<String, NpgsqlCommand> getCountByForeignId;

    protected Dictionary<String, NpgsqlCommand> getByForeignId;

    protected NpgsqlCommand update;

    protected NpgsqlCommand updateModified;

    protected NpgsqlCommand delete;

    protected Dictionary<String, NpgsqlCommand> deleteByForeignId;

    protected NpgsqlCommand clean;

    /// <summary>
    /// Name of the timestamp column that update stamps with now(), that modifiedRows filters on,
    /// and that updateModified writes explicitly.
    /// </summary>
    protected readonly String modifiedName = "Modified";

    /// <summary>
    /// Pending writes in call order; CommitExecute replays them and Clear empties them.
    /// </summary>
    protected List<PgTableActionDetails<T, K>> actionsToTake;

    /// <summary>
    /// For readonly tables, we can potentially have cached rows.
    /// </summary>
    protected Dictionary<K, T> cachedRows;

    #endregion Variables

    #region Constructors

    public PgTable()
      {
      schema = new T();

      // Worked example: with ColumnNames Id and Name and IdName Id, the loop gives columns " Id,
      // Name,", values " @Id, @Name," and sets " Name = @Name,"; the trailing commas are trimmed
      // below.
      String columns = String.Empty;
      String columnsWithModified = String.Empty;
      String values = String.Empty;
      String sets = String.Empty;
      foreach (String name in schema.ColumnNames)
        {
        columns += String.Format(" {0},", name);
        columnsWithModified += String.Format(" {0},", name);
        values += String.Format(" @{0},", name);
        if (name != schema.IdName)
          sets += String.Format(" {0} = @{1},", name, name);
        }

      // Read-only columns are fetched by the SELECT commands but never written, so they appear
      // only in columnsWithModified.
      foreach (String name in schema.ReadOnlyColumnNames)
        {
        columnsWithModified += String.Format(" {0},", name);
        }

      columns = columns.TrimEnd(new char[] { ',' });
      columnsWithModified = columnsWithModified.TrimEnd(new char[] { ',' });
      values = values.TrimEnd(new char[] { ',' });
      sets = sets.TrimEnd(new char[] { ',' });

      // DateTime parameter used only by updateModified; modifiedRows gets its own instance.
      NpgsqlParameter modifiedParameter = new NpgsqlParameter(modifiedName, DbType.DateTime);
      
      insert = new NpgsqlCommand(String.Format(@"INSERT INTO {0}({1}) VALUES ({2})", schema.TableName, columns, values));
      insert.Parameters.AddRange(schema.ColumnParameters);

      // Rows and ids are ordered by key, so repeated reads return them in the same order.
      ids = new NpgsqlCommand(String.Format(@"SELECT {0} FROM {1}", schema.IdName, schema.TableName) + String.Format(" ORDER BY {0}", schema.IdName));

      count = new NpgsqlCommand(String.Format(@"SELECT {0} FROM {1}", "count(1)", schema.TableName));

      rows = new NpgsqlCommand(String.Format(@"SELECT {0} FROM {1}", columnsWithModified, schema.TableName) + String.Format(" ORDER BY {0}", schema.IdName));

      modifiedRows = new NpgsqlCommand(String.Format(@"SELECT {0} FROM {1} WHERE {2} > @{2}", columnsWithModified, schema.TableName, modifiedName) + String.Format(" ORDER BY {0}", schema.IdName));
      modifiedRows.Parameters.Add(new NpgsqlParameter(modifiedName, DbType.DateTime));

      getById = new NpgsqlCommand(String.Format(@"SELECT {0} FROM {1} WHERE {2} = @{2}", columnsWithModified, schema.TableName, schema.IdName));
      getById.Parameters.Add(schema.IdParameter);

      getModifiedById = new NpgsqlCommand(String.Format(@"SELECT {0} FROM {1} WHERE {2} = @{2}", modifiedName, schema.TableName, schema.IdName));
      getModifiedById.Parameters.Add(schema.IdParameter);

      getIdsByForeignId = new Dictionary<String, NpgsqlCommand>();
      getCountByForeignId = new Dictionary<String, NpgsqlCommand>();
      getByForeignId = new Dictionary<String, NpgsqlCommand>();
      // Each foreign-key query binds its value through the parameter named after the table's own
      // key. For example, with IdName Id, the filter reads WHERE ParentId = @Id, so callers set
      // the Id parameter.
      String formatString = @"SELECT {0} FROM {1} WHERE {2} = @{3}";
      foreach (String name in schema.ForeignIdNames)
        {
        getIdsByForeignId[name] = new NpgsqlCommand(String.Format(formatString, schema.IdName, schema.TableName, name, schema.IdName));
        getIdsByForeignId[name].Parameters.Add(schema.IdParameter);

        getCountByForeignId[name] = new NpgsqlCommand(String.Format(formatString, "count(1)", schema.TableName, name, schema.IdName));
        getCountByForeignId[name].Parameters.Add(schema.IdParameter);

        getByForeignId[name] = new NpgsqlCommand(String.Format(formatString, columnsWithModified, schema.TableName, name, schema.IdName));
        getByForeignId[name].Parameters.Add(schema.IdParameter);
        }

      // The Modified column is stamped by the server clock on every update; sets leaves out the
      // key, which appears only in the WHERE clause.
      update = new NpgsqlCommand(String.Format(@"UPDATE {0} SET {3} = now(), {1} WHERE {2} = @{2}", schema.TableName, sets, schema.IdName, modifiedName));
      update.Parameters.AddRange(schema.ColumnParameters);

      updateModified = new NpgsqlCommand(String.Format(@"UPDATE {0} SET {1} = @{1} WHERE {2} = @{2}", schema.TableName, modifiedName, schema.IdName));
      updateModified.Parameters.Add(schema.IdParameter);
      updateModified.Parameters.Add(modifiedParameter);
      
      delete = new NpgsqlCommand(String.Format(@"DELETE FROM {0} WHERE {1} = @{1}", schema.TableName, schema.IdName));
      delete.Parameters.Add(schema.IdParameter);

      clean = new NpgsqlCommand(String.Format(@"DELETE FROM {0}", schema.TableName));

      deleteByForeignId = new Dictionary<String, NpgsqlCommand>();
      foreach (String name in schema.ForeignIdNames)
        {
        deleteByForeignId[name] = new NpgsqlCommand(String.Format(@"DELETE FROM {0} WHERE {1} = @{2}", schema.TableName, name, schema.IdName));
        deleteByForeignId[name].Parameters.Add(schema.IdParameter);
        }

      actionsToTake = new List<PgTableActionDetails<T, K>>();

      // A row type with no writable columns makes the whole table read-only: every queuing method
      // and CommitChanges throw, and GetById caches what it reads.
      if (schema.ColumnNames.Length == 0)
        readonlyTable = true;

      cachedRows = new Dictionary<K, T>();
      }

    #endregion Constructors

    #region Add, Update, and Delete

    /// <summary>
    /// Returns a fresh row with the row type's defaults applied; nothing is queued or saved until
    /// it is passed to Add.
    /// </summary>
    public T New()
      {
      T retVal = new T();

      retVal.Defaults();

      return retVal;
      }

    /// <summary>
    /// Queues an insert. The row's values are copied into the insert parameters only at commit, so
    /// edits made to it before then are what gets written.
    /// </summary>
    public void Add(T row)
      {
      if (readonlyTable)
        throw new InvalidOperationException("Can't add to a read-only table!");

      actionsToTake.Add(
        new PgTableActionDetails<T, K>()
          {
          Action = PgTableActions.Add,
          Row = row
          });
      }

    /// <summary>
    /// Returns the row with the lowest key, or an unfilled new T without Defaults when the table is
    /// empty. Leaving the foreach early disposes the reader and closes its connection.
    /// </summary>
    public T FirstOrDefault()
      {
      foreach (T row in Rows)
        {
        return row;
        }

      return new T();
      }

    /// <summary>
    /// Returns an empty new T when no row matches; only rows that were found go into the cache.
    /// </summary>
    public T GetById(K id)
      {
      if (readonlyTable && cachedRows.ContainsKey(id))
        return cachedRows[id];

      getById.Parameters[schema.IdName].Value = id;

      foreach (T row in new rowReader(getById))
        {
        if (readonlyTable)
          cachedRows[id] = row;
        return row;
        }

      return new T();
      }

    public DateTime GetModifiedById(K id)
      {
      getModifiedById.Parameters[schema.IdName].Value = id;

      // ExecuteScalar gives null when no row matches, which becomes DateTime.MinValue.
      object value = singleReader(getModifiedById);

      if (value == null)
        return DateTime.MinValue;
      return (DateTime)value;
      }

    public IEnumerable<K> Ids
      {
      get { return new idReader(ids, schema.IdName); }
      }

    /// <summary>
    /// count(1) is a bigint in PostgreSQL, so the boxed result is an Int64.
    /// </summary>
    public Int64 Count
      {
      get { return (Int64)singleReader(count); }
      }

    public IEnumerable<T> Rows
      {
      get { return new rowReader(rows); }
      }

    /// <summary>
    /// Returns rows whose Modified is strictly later than threshold. The query executes here,
    /// before the caller enumerates the result.
    /// </summary>
    public IEnumerable<T> ModifiedRows(DateTime threshold)
      {
      modifiedRows.Parameters[modifiedName].Value = threshold;
      return new rowReader(modifiedRows);
      }

    /// <summary>
    /// foreignIdName must be one of schema.ForeignIdNames; any other name makes the dictionary
    /// lookup throw KeyNotFoundException.
    /// </summary>
    public IEnumerable<K> GetIdsByForeignId(String foreignIdName, K value)
      {
      NpgsqlCommand command = getIdsByForeignId[foreignIdName];

      command.Parameters[schema.IdName].Value = value;

      return new idReader(command, schema.IdName);
      }

    public Int64 GetCountByForeignId(String foreignIdName, K value)
      {
      NpgsqlCommand command = getCountByForeignId[foreignIdName];

      command.Parameters[schema.IdName].Value = value;

      return (Int64)singleReader(command);
      }

    public IEnumerable<T> GetByForeignId(String foreignIdName, K value)
      {
      NpgsqlCommand command = getByForeignId[foreignIdName];

      command.Parameters[schema.IdName].Value = value;

      return new rowReader(command);
      }
    
    /// <summary>
    /// Queues an update keyed by the row's key value; at commit it rewrites every writable column
    /// and resets Modified to now().
    /// </summary>
    public void Update(T row)
      {
      if (readonlyTable)
        throw new InvalidOperationException("Can't update a read-only table!");

      actionsToTake.Add(
        new PgTableActionDetails<T, K>()
          {
          Action = PgTableActions.Update,
          Row = row
          });
      }

    /// <summary>
    /// Queues a write of an explicit Modified value for one key, instead of the now() stamp that
    /// Update applies.
    /// </summary>
    public void UpdateModifiedById(DateTime modified, K value)
      {
      if (readonlyTable)
        throw new InvalidOperationException("Can't update a read-only table!");

      actionsToTake.Add(
        new PgTableActionDetails<T, K>()
          {
          Action = PgTableActions.UpdateModifiedById,
          Modified = modified,
          IdValue = value
          });
      }

    public void DeleteById(K value)
      {
      if (readonlyTable)
        throw new InvalidOperationException("Can't delete from a read-only table!");

      actionsToTake.Add(
        new PgTableActionDetails<T, K>()
        {
        Action = PgTableActions.Delete,
        IdValue = value
        });
      }

    public void DeleteAllRows()
      {
      DeleteAllRows(false);
      }

    /// <summary>
    /// With commit true, CommitChanges runs at once and so writes every queued action, not just
    /// this delete.
    /// </summary>
    public void DeleteAllRows(Boolean commit)
      {
      if (readonlyTable)
        throw new InvalidOperationException("Can't delete from a read-only table!");

      actionsToTake.Add(
        new PgTableActionDetails<T, K>()
          {
          Action = PgTableActions.DeleteAll
          });

      if (commit)
        CommitChanges();
      }

    public void DeleteByForeignId(String foreignIdName, K value)
      {
      if (readonlyTable)
        throw new InvalidOperationException("Can't delete from a read-only table!");

      actionsToTake.Add(
        new PgTableActionDetails<T, K>()
        {
        Action = PgTableActions.DeleteByForeignId,
        IdValue = value,
        IdName = foreignIdName
        });
      }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Runs a scalar query on a connection of its own. It closes that connection and clears the
    /// command's Connection before it returns or rethrows an Npgsql error.
    /// </summary>
    protected Object singleReader(NpgsqlCommand command)
      {
      command.Connection = PgConnection.New();

      Object retVal = 0;
      NpgsqlException exception = null;
      try
        {
        retVal = command.ExecuteScalar();
        }
      catch (NpgsqlException e)
        {
        exception = e;
        }

      command.Connection.Close();

      command.Connection = null;

      if (exception != null)
        throw exception;

      return retVal;
      }

    #endregion

    #region Commit Methods

    /// <summary>
    /// Derived classes can use this method in case they need to do some pre-work before the commit starts.
    /// </summary>
    protected virtual void preCommit(NpgsqlConnection committer, NpgsqlTransaction xaction) { }

    /// <summary>
    /// Handles action kinds the base class does not know; its return value reaches the progress
    /// callback as the affected-row count.
    /// </summary>
    protected virtual int otherAction(PgTableActionDetails<T, K> details) { return 0; }

    /// <summary>
    /// Derived classes can use this method in case they need to do some post-work after the commit finishes.
    /// </summary>
    protected virtual void postCommit(Boolean success) { }

    public void CommitChanges()
      {
      CommitChanges(null);
      }

    /// <summary>
    /// Steps run in order: open a connection and transaction, bind the write commands, replay the
    /// queue, commit. An Npgsql error rolls back. Either way, the finally block runs postCommit
    /// with the outcome, empties the queue and closes the connection before any error is rethrown,
    /// so failed actions are not kept for a retry.
    /// </summary>
    public void CommitChanges(CommitProgress onProgress)
      {
      // The queue is emptied before throwing, so a read-only table never carries pending actions
      // into a later call.
      if (readonlyTable)
        {
        actionsToTake.Clear();
        throw new InvalidOperationException("Can't commit changes to a read-only table!");
        }

      Npgsql.NpgsqlConnection committer = PgConnection.New();
      Npgsql.NpgsqlTransaction xaction = committer.BeginTransaction();
      Npgsql.NpgsqlException e = null;
      try
        {
        CommitSetup(committer, xaction);

        CommitExecute(onProgress);


        xaction.Commit();
        }
      catch (Npgsql.NpgsqlException e2)
        {
        xaction.Rollback();
        e = e2;
        }
      finally
        {
        CommitTeardown(e == null);

        Clear();

        committer.Close();
        }

      // This didn't happen until the 'finally' block finished:
      if (e != null)
        throw e;
      }

    /// <summary>
    /// Setup, Execute and Teardown are internal, so code in this assembly can run them in that
    /// order on a connection and transaction it manages; CommitChanges shows the sequence.
    /// </summary>
    internal void CommitSetup(Npgsql.NpgsqlConnection committer, Npgsql.NpgsqlTransaction xaction)
      {
      insert.Connection = update.Connection = updateModified.Connection = delete.Connection = clean.Connection = committer;
      insert.Transaction = update.Transaction = updateModified.Transaction = delete.Transaction = clean.Transaction = xaction;
      foreach (String name in schema.ForeignIdNames)
        {
        deleteByForeignId[name].Connection = committer;
        deleteByForeignId[name].Transaction = xaction;
        }

      preCommit(committer, xaction);
      }

    /// <summary>
    /// Replays the queue in order; each action kind maps to one prepared command, and onProgress is
    /// called after each action.
    /// </summary>
    internal void CommitExecute(CommitProgress onProgress)
      {
      foreach (PgTableActionDetails<T, K> details in actionsToTake)
        {
        Int64 count = 0;

        if (details.Action == PgTableActions.Add)
          {
          // Fill copies the row's values into the shared parameter objects just before the
          // statement runs, so each action overwrites the previous one's values.
          details.Row.Fill(insert.Parameters);

          count = insert.ExecuteNonQuery();
          }
        else if (details.Action == PgTableActions.Update)
          {
          details.Row.Fill(update.Parameters);

          count = update.ExecuteNonQuery();
          }
        else if (details.Action == PgTableActions.UpdateModifiedById)
          {
          updateModified.Parameters[schema.IdName].Value = details.IdValue;
          updateModified.Parameters[modifiedName].Value = details.Modified;


          count = updateModified.ExecuteNonQuery();
          }
        else if (details.Action == PgTableActions.Delete)
          {
          delete.Parameters[schema.IdName].Value = details.IdValue;

          count = delete.ExecuteNonQuery();
          }
        else if (details.Action == PgTableActions.DeleteByForeignId)
          {
          // The foreign-key value goes into the parameter named after the table's key, matching
          // how the constructor built these commands.
          deleteByForeignId[details.IdName].Parameters[schema.IdName].Value = details.IdValue;

          count = deleteByForeignId[details.IdName].ExecuteNonQuery();
          }
        else if (details.Action == PgTableActions.DeleteAll)
          {
          count = clean.ExecuteNonQuery();
          }
        else
          {
          count = otherAction(details);
          }

        // The last argument is the number of rows the statement reported as affected.
        if (onProgress != null)
          onProgress(details.Action, details.IdName, details.IdValue, details.Row, details.Count, count);
        }
      }

    /// <summary>
    /// Lets the derived class react to the outcome, then unbinds every write command so none keeps
    /// the closed connection or finished transaction.
    /// </summary>
    internal void CommitTeardown(Boolean success)
      {
      postCommit(success);

      foreach (String name in schema.ForeignIdNames)
        {
        deleteByForeignId[name].Transaction = null;
        deleteByForeignId[name].Connection = null;
        }
      clean.Transaction = insert.Transaction = update.Transaction = updateModified.Transaction = delete.Transaction = null;
      clean.Connection = insert.Connection = update.Connection = updateModified.Connection = delete.Connection = null;
      }

    /// <summary>
    /// Drops pending actions without touching the database.
    /// </summary>
    public void Clear()
      {
      actionsToTake.Clear();
      }
    #endregion

    #region Schema Methods

    /// <summary>
    /// PgSchema.SchemaCheck calls this with the version the database had before the check; the base
    /// does nothing.
    /// </summary>
    public virtual void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction) { }

    #endregion

    #region idReader

    /// <summary>
    /// One-shot key enumerator: the query runs in the constructor on its own connection,
    /// GetEnumerator returns this same object and Reset does nothing, so a result can be walked
    /// only once.
    /// </summary>
    protected class idReader : IEnumerable<K>, IEnumerator<K>
      {
      #region Variables

      private NpgsqlCommand readCommand;

      private NpgsqlDataReader reader;

      private String idName;

      #endregion

      #region Constructors

      public idReader(NpgsqlCommand command, String name)
        {
        readCommand = command;
        // Binds the shared command to a new connection; Dispose closes that connection and clears
        // the command's Connection.
        readCommand.Connection = PgConnection.New();

        idName = name;

        reader = null;
        NpgsqlException exception = null;
        try
          {
          reader = readCommand.ExecuteReader();
          }
        catch (NpgsqlException e)
          {
          exception = e;
          }

        // On failure the connection is closed before the error is rethrown, because the caller
        // never receives an object to dispose.
        if (exception != null)
          {
          Dispose();

          throw exception;
          }
        }

      #endregion Constructors
      
      #region IEnumerable

      public IEnumerator<K> GetEnumerator()
        {
        return this;
        }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
        return this;
        }

      #endregion

      #region IEnumerator

      public K Current
        {
        // Reads the key column by name from the current row and unboxes it to K, so the column's
        // runtime type must be exactly K.
        get { return (K)reader[idName]; }
        }

      Object System.Collections.IEnumerator.Current
        {
        get { return Current; }
        }

      public Boolean MoveNext()
        {
        return reader.Read();
        }

      public void Reset()
        {
        }

      #endregion

      #region IDisposable

      /// <summary>
      /// foreach calls this when the loop ends or is left early; it closes the reader and then the
      /// connection.
      /// </summary>
      public void Dispose()
        {
        if (reader != null)
          reader.Close();

        if (readCommand != null && readCommand.Connection != null)
          {
          readCommand.Connection.Close();

          readCommand.Connection = null;
          }
        }

      #endregion

      }

    #endregion

    #region rowReader

    /// <summary>
    /// A little class to read over rows in the database.
    /// </summary>
    protected class rowReader : IEnumerable<T>, IEnumerator<T>
      {
      #region Variables

      private NpgsqlCommand readCommand;

      private NpgsqlDataReader reader;

      #endregion

      #region Constructors

      /// <summary>
      /// Same pattern as idReader: it executes at construction on a fresh connection and supports a
      /// single pass.
      /// </summary>
      public rowReader(NpgsqlCommand command)
        {
        readCommand = command;
        readCommand.Connection = PgConnection.New();

        reader = null;
        NpgsqlException exception = null;
        try
          {
          reader = readCommand.ExecuteReader();
          }
        catch (NpgsqlException e)
          {
          exception = e;
          }

        if (exception != null)
          {
          Dispose();

          throw exception;
          }
        }

      #endregion

      #region IEnumerable Members

      public IEnumerator<T> GetEnumerator()
        {
        return this;
        }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
        return this;
        }

      #endregion

      #region IEnumerator Members

      public T Current
        {
        get
          {
          // Each read of Current builds a new T from the reader's current row, so two reads of the
          // same row give two separate objects.
          T retVal = new T();
          retVal.Initialize(reader);

          return retVal;
          }
        }

      Object System.Collections.IEnumerator.Current
        {
        get { return Current; }
        }

      public Boolean MoveNext()
        {
        return reader.Read();
        }

      public void Reset()
        {
        }

      #endregion

      #region IDisposable Members

      /// <summary>
      /// Closes the reader first, then the connection it runs on, and detaches that connection from
      /// the shared command.
      /// </summary>
      public void Dispose()
        {
        if (reader != null)
          reader.Close();

        if (readCommand != null && readCommand.Connection != null)
          {
          readCommand.Connection.Close();

          readCommand.Connection = null;
          }
        }

      #endregion
      }

    #endregion
    }
  }
