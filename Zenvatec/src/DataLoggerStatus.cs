/*
 * Collects flags, a command result, message, key, identifiers, database status and payload into
 * one mutable result object; the constructor starts every instance as a Failure with an empty
 * message and a fresh database status.
 */
namespace Zenvatec
{
	using System;

	using PgDatabase = TapWatch.LoggerWare.PgDatabase;

	public class DataLoggerStatus
	{
		public DataLoggerStatus ()
		{
            Message = String.Empty;
            DatabaseStatus = new DatabaseStatus();
            Data = null;
            Result = PgDatabase.TapWatchCommand.Results.Failure;
		}

		public bool IsAuthenticated { get; set; }

		public bool  IsReady  { get; set; }

		public PgDatabase.TapWatchCommand.Results Result { get; set; }

		public String Message { get; set; }

		public TapWatch.Shared.Security.NetworkKey NetworkKey { get; set; }

		public Guid PropertyID { get; set; }

        public String Code { get; set; }

        public DatabaseStatus DatabaseStatus { get; set; }

        /// <summary>
        /// Nullable, unlike RdlTime, which holds DateTime.MinValue when never assigned.
        /// </summary>
        public DateTime? Received { get; set; }

		public Object Data { get; set; }

		public DateTime RdlTime { get; set; }

		public bool IsConnectionError { get; set; }
	}
}
