/*
* Purpose:
*  Provide a transertional interface for querying and modifying a LoggerWare database 
*  server corresponding to a particular Site.
* 
*/

using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using System.Reflection;
using Zenvatec.TapWatch.LoggerWare.PgDatabase.Properties;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    /// <summary>
    /// Holds process-wide connection settings and a list of every connection it has handed out,
    /// guarded by a lock on that list.
    /// </summary>
    public static class PgConnection {
        #region Fields

        /// <summary>
        /// These initial values are read from the application settings once, when the class is
        /// first used; the setters below change only these in-memory copies.
        /// </summary>
        private static string server = Settings.Default.Server;
        private static int port = Settings.Default.Port;
        private static SslMode sslMode = Settings.Default.SslMode;
        private static string username = Settings.Default.Username;
        private static string password = Settings.Default.Password;
        private static string database = Settings.Default.Database;
        /// <summary>
        /// Starts as true rather than coming from settings, so connections go to localhost until
        /// Local is set to false.
        /// </summary>
        private static Boolean local = true;
        private static int retries = Settings.Default.Retries;
        private static int timeout = Settings.Default.Timeout;
        private static string lastError = String.Empty;

        private static List<NpgsqlConnection> connections = new List<NpgsqlConnection>();

        #endregion

        #region Fields

        public static Version Version {
            get {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        /// <summary>
        /// Each setter that changes the connection string first closes every tracked connection and
        /// clears the pools, so later connections from New use the new value.
        /// </summary>
        public static String Server {
            get { return server; }
            set {
                CloseAll();
                server = value;
            }
        }

        public static int Port {
            get { return port; }
            set {
                CloseAll();
                port = value;
            }
        }

        public static SslMode SslMode {
            get { return sslMode; }
            set {
                CloseAll();
                sslMode = value;
            }
        }

        public static String Username {
            get { return username; }
            set {
                CloseAll();
                username = value;
            }
        }

        public static String Password {
            get { return password; }
            set {
                CloseAll();
                password = value;
            }
        }

        public static String Database {
            get { return database; }
            set {
                CloseAll();
                database = value;
            }
        }

        public static Boolean Local {
            get { return local; }
            set {
                CloseAll();
                local = value;
            }
        }

        /// <summary>
        /// Retries and Timeout close nothing when set; they take effect at the next call to New.
        /// </summary>
        public static int Retries {
            get { return retries; }
            set { retries = value; }
        }

        public static int Timeout {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// Reading returns the last stored message and resets it to empty, so a second read
        /// straight after gives an empty string.
        /// </summary>
        public static String LastError {
            get {
                String tempError = lastError;
                lastError = String.Empty;
                return tempError;
            }
        }

        #endregion

        #region Methods

        public static NpgsqlConnection New() {
            // Runs the schema check and passes sync as false.
            return New(true, false);
        }

        /// <summary>
        /// Prunes closed connections from the list, builds a connection string from the current
        /// settings, tries to open it up to Retries times, tracks it, and runs the schema check
        /// when checkSchema is true.
        /// </summary>
        public static NpgsqlConnection New(Boolean checkSchema, Boolean sync) {
            List<NpgsqlConnection> deadConnections = new List<NpgsqlConnection>();

            // Closed connections are collected first and removed in a second loop, because
            // removing them inside the foreach would break the enumeration.
            lock (connections) {
                foreach (NpgsqlConnection existingConnection in connections) {
                    if (existingConnection.State == ConnectionState.Closed) deadConnections.Add(existingConnection);
                }

                foreach (NpgsqlConnection deadConnection in deadConnections) connections.Remove(deadConnection);
            }

            String connectionString;
            // Notice that connection timeout and command timeout are set the same. 

            connectionString = String.Format("Port={0};Database={1};User Id={2}", Port, Database, Username);
            // Local connections omit Password and SslMode and connect to localhost; otherwise the
            // configured password, server and SSL mode are added.
            if (Local) connectionString += ";Server=localhost";
            else connectionString += String.Format(";Password={0};Server={1};SslMode={2}", Password, Server, SslMode);
            // One value drives both settings. For example, Timeout=15 gives a 15-second connect
            // timeout and a 15-second command timeout.
            connectionString += String.Format(";Timeout={0};CommandTimeout={0}", Timeout);
            NpgsqlConnection connection = new NpgsqlConnection(connectionString);

            // Each failed open stores its message in lastError and tries again, and a successful
            // open breaks out. With Retries at 3 and two failures, the third attempt opens the
            // connection and lastError still holds the second failure's text. If Retries is zero
            // or every attempt fails, the connection is returned unopened.
            for (Int32 i = 0; i < Retries; i++) {
                try {
                    connection.Open();
                }
                catch (NpgsqlException e) {
                    lastError = e.Message;
                    continue;
                }
                break;
            }

            // Added to the list whether or not it opened, so CloseAll can reach it; closed
            // connections are dropped on the next New.
            lock (connections) connections.Add(connection);
            if (checkSchema) PgSchema.SchemaCheck(connection);

            return connection;
        }

        // When application wants to close the program, close any open connections. 

        public static void CloseAll() {
            // Closes every tracked connection under the lock, then empties the list so that New
            // starts tracking afresh.
            lock (connections) {
                foreach (NpgsqlConnection connection in connections) {
                    if (connection.State != ConnectionState.Closed) {
                        try {
                            connection.Close();
                        }
                        catch { } // This thread will die. 
                    }
                }
                connections.Clear();
            }

            PgSchema.CleanUp();

            // This also closes open connections. 
            NpgsqlConnection.ClearAllPools();
        }

        #endregion
    }
}
