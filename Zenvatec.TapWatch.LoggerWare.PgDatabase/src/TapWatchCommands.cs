/*
 * Gives access to the TapWatchCommand table and reports whether commands are waiting or finished,
 * either by counting rows or through PostgreSQL LISTEN/NOTIFY. Without notifications, each getter
 * runs a count query: waiting rows have a Code but no Result, and completed rows have both. After
 * EnableNotification, a separate connection listens on two channels fed by the insert and update
 * triggers that SchemaCheck creates. databaseNotification raises one flag per channel, and each
 * getter returns and clears its flag. The notifying string serves as both the enabled marker and
 * the lock object.
 */
using System;

using Npgsql;
using NpgsqlTypes;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase
{
	/// <summary>
	/// TapWatchCommands class.
	/// </summary>
  public class TapWatchCommands : PgTable<TapWatchCommand, Guid>
  {
    // Entities to handle notification availability...
    public                  enum                   Notifications                                        : int { OnNewTapWatchCommand, OnTapWatchCommandDone                                         }
                            /// <summary>
                            /// Raised by databaseNotification and cleared by the matching getter,
                            /// so several notifications between two reads still yield a single
                            /// true.
                            /// </summary>
                            private        bool    areNewCommandWaiting          = false                 ;
                            private        bool    areCommandsComplete           = false                 ;
                            /// <summary>
                            /// Open only between EnableNotification and DisableNotifications.
                            /// </summary>
                            private        NpgsqlConnection       listener                                ;
                            /// <summary>
                            /// Empty means polling mode; otherwise it holds the two channel names
                            /// joined together.
                            /// </summary>
                            private        string  notifying                                              ;
                            /// <summary>
                            /// An empty statement, run on the listener only to give Npgsql a round
                            /// trip on which to deliver pending notifications.
                            /// </summary>
                            private        NpgsqlCommand          check                                   ;
                            private        NpgsqlCommand          newCommands                             ;
                            private        NpgsqlCommand          commandsDone                            ;

    public                                        TapWatchCommands() : base()
    {
      this.check                             = new NpgsqlCommand(";")                                                                             ;

			this.notifying                         = String.Empty                                                                                       ;
			this.listener                          = null                                                                                               ;

      // Both flags start lowered, so the first notification-mode read is false until a
      // notification arrives.
      this.areCommandsComplete    = this.areNewCommandWaiting                         = false                        ;

      // Prepared statements for counts of waiting and completed commands ...
      this.newCommands                       = new NpgsqlCommand($@"SELECT count(1) FROM {this.schema.TableName} WHERE (Result IS NULL) AND (Code IS NOT NULL)")                      ;
      // Counts rows whose Code is set and Result is filled in, whatever the Result value.
      this.commandsDone                      = new NpgsqlCommand($@"SELECT count(1) FROM {this.schema.TableName} WHERE (Result IS NOT NULL) AND (Code IS NOT NULL)")     ;

    }

    /// <summary>
    /// Indicates that the database contains at least one new command waiting to be processed.
    /// </summary>
    public                  bool                   AreNewCommandsWaiting
    {
      // In polling mode, returns whether the count is nonzero; for example, three unanswered rows
      // give 3 != 0, which is true. In notification mode, the flag is read before check runs, so a
      // notification delivered during this call's round trip shows up on the next call.
      get
      {
        lock (notifying)
          if (notifying == String.Empty)
            return ((long)singleReader(newCommands) != 0);
          else
          {
            bool done     = false;

            if (areNewCommandWaiting)
            {
              areNewCommandWaiting       = false;
              done                       = true ;
            }

            // Lets notifications queued on the listener arrive so databaseNotification can raise
            // the flags for later calls.
            check.ExecuteNonQuery();

            return done;
          }
      }
    }

    
    /// <summary>
    /// Indicates that the database contains at least one completed command.
    /// </summary>
    public                  bool                   AreCommandsComplete
    {
      // Works like AreNewCommandsWaiting. Because the update trigger fires on any UPDATE, in
      // notification mode this reports any update to the table, not only those that set Result.
      get
      {
        lock (notifying)
          if (notifying == String.Empty)
            return ((long)singleReader(commandsDone) != 0);
          else
          {
            bool done     = false;

            if (areCommandsComplete)
            {
              areCommandsComplete        = false;
              done                       = true ;
            }

            check.ExecuteNonQuery();

            return done;
          }
      }
    }

    /// <summary>
    /// True while a listener connection is active.
    /// </summary>
    public  bool NotificationEnabled
    {
      get
      {
        lock (notifying)
          return notifying != String.Empty;
      }
    }

    /// <summary>
    /// Throws if notifications are already enabled. The steps run in order: open the connection,
    /// attach the handler, LISTEN on both channels, point check at the listener, and set notifying
    /// last. Getters keep polling until setup has finished.
    /// </summary>
    public void EnableNotification()
    {
      lock (notifying)
      {
        if (notifying != String.Empty)
          throw new InvalidOperationException("Can't enable notifications when already enabled!");

        listener                                   = PgConnection.New(true, false);
        listener.Notification                     += databaseNotification;

        // Unquoted channel names are folded to lower case by PostgreSQL, hence the
        // case-insensitive comparison in databaseNotification.
        new NpgsqlCommand("LISTEN " + Notifications.OnNewTapWatchCommand.ToString(), listener).ExecuteNonQuery();
        new NpgsqlCommand("LISTEN " + Notifications.OnTapWatchCommandDone.ToString(), listener).ExecuteNonQuery();
        check.Connection                       = listener;
        notifying                              = Notifications.OnNewTapWatchCommand.ToString() + Notifications.OnTapWatchCommandDone.ToString();
      }
    }

    /// <summary>
    /// Does nothing when already disabled. The raised flags are left as they are.
    /// </summary>
    public void DisableNotifications()
    {
      lock(notifying)
      {
        if ( notifying == String.Empty )
          return;

        // check is detached before the listener closes, so later getter calls go back to the count
        // queries.
        check.Connection           = null;

        new NpgsqlCommand("UNLISTEN " + Notifications.OnNewTapWatchCommand.ToString(), listener).ExecuteNonQuery();
        new NpgsqlCommand("UNLISTEN " + Notifications.OnTapWatchCommandDone.ToString(), listener).ExecuteNonQuery();
        listener.Notification     -= databaseNotification;

        listener                   .Close();
        notifying                  = String.Empty;
      }
    }

    /// <summary>
    /// Called by Npgsql for each notification on the listener; channels other than the two known
    /// ones are ignored.
    /// </summary>
    private void databaseNotification(object sender, NpgsqlNotificationEventArgs e)
    {
      if ( e.Condition.ToLower() == Notifications.OnNewTapWatchCommand.ToString().ToLower() )
        areNewCommandWaiting = true;
      else if (e.Condition.ToLower() == Notifications.OnTapWatchCommandDone.ToString().ToLower())
        areCommandsComplete = true;
      }

    /// <summary>
    /// Runs every step whose version threshold is above the given version, all on the caller's
    /// connection and transaction.
    /// </summary>
    public override void SchemaCheck(SchemaVersions version, NpgsqlConnection committer, NpgsqlTransaction xaction)
    {
      if ( version < SchemaVersions.Initial )
      {
        // Modified is filled by the database default, which matches Modified being read-only in
        // TapWatchCommand.
        NpgsqlCommand             create         = new NpgsqlCommand(@"CREATE TABLE TapWatchCommand (
                                      ID UUID NOT NULL PRIMARY KEY,
                                      Modified TIMESTAMP NOT NULL DEFAULT now(),
                                      Username TEXT NOT NULL,
                                      Code SMALLINT NULL,
                                      Result SMALLINT NULL,
                                      Data BYTEA NULL);", committer, xaction);
                                  create.ExecuteNonQuery();
      }

      // Adds the notifying functions and the triggers that call them.
      if ( (int)version < 7 )
      {
        // Create some language.
        NpgsqlCommand             create         = new NpgsqlCommand(@"CREATE LANGUAGE plpgsql;", committer, xaction);
                                  create.ExecuteNonQuery();
        // Add two notifier functions...
        create                                   = new NpgsqlCommand(@"CREATE FUNCTION NewTapWatchCommand() RETURNS trigger AS $$
                                      BEGIN
                                        NOTIFY OnNewTapWatchCommand;
                                        RETURN NULL;
                                      END; 
                                    $$ LANGUAGE plpgsql;", committer, xaction);
                                  create.ExecuteNonQuery();

        create                                   = new NpgsqlCommand(@"CREATE FUNCTION TapWatchCommandDone() RETURNS trigger AS $$
                                      BEGIN
                                        NOTIFY OnTapWatchCommandDone;
                                        RETURN NULL;
                                      END; 
                                    $$ LANGUAGE plpgsql;", committer, xaction);
                                  create.ExecuteNonQuery();

        // Now add them as triggers.
        //
        // Trigger to notify when a new task is set in the database...
        create                                   = new NpgsqlCommand(@"CREATE TRIGGER TapWatchCommand_NewTapWatchCommand
                                      AFTER INSERT ON TapWatchCommand
                                      EXECUTE PROCEDURE NewTapWatchCommand();", committer, xaction);
                                  create.ExecuteNonQuery();

        // Trigger to notify when a command is updated in the database...
        create                                  = new NpgsqlCommand(@"CREATE TRIGGER TapWatchCommand_TapWatchCommandDone
                                      AFTER UPDATE ON TapWatchCommand
                                      EXECUTE PROCEDURE TapWatchCommandDone();", committer, xaction);
                                  create.ExecuteNonQuery();
      }
    }
  }
}
