/*
 * Runs maintenance on a SQL Server Compact database file. The production file is copied to a
 * maintenance copy, which is optionally repaired and then compacted, and the result is copied back
 * over the production file. The constructor works out every file path and connection string once,
 * and marks the instance maintainable only for .sdf connection strings. A run uses the
 * compact/repair flags and data context stored in fields, either on the calling thread or on one
 * background thread that can be aborted. Progress goes to an optional IStatus sink, and through
 * the sink to a timestamped log file that is trimmed by line count after each full run.
 */
using System;
using System.IO;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Threading;

using System.Data.SqlClient;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases
{
    public class SqlCeMaintenance : ILog
    {
        // ****************
        // Members
        // ****************
        private readonly string debugModuleName = "SqlCeMaintenance";

        /// <summary>
        /// Line cap for the maintenance log; 0 turns off aging in AgeDbMaintLog.
        /// </summary>
        private int maxLogFileLines;
        /// <summary>
        /// Log size in bytes that must be reached before lines are even counted. It is estimated as
        /// maxLogFileLines times an assumed 86 bytes per line, so 1000 lines gives 86,000 bytes.
        /// </summary>
        private int nbrBytesToTriggerLogAging;

        private readonly string logExtention = ".log";

        /// <summary>
        /// At most one run is started while this thread is alive; CancelMaintenaceOperation aborts
        /// it.
        /// </summary>
        private /// <summary>
        /// Thread that does actual compact operations.
        /// </summary>
        Thread maintThread;
        
        private readonly string sqlCeDbFileExtention = ".sdf";
        private readonly string dbMaintenanceTempFilePrefix = "TempMaint";
        private readonly string dbMaintenanceFilePrefix = "Maint";

        /// <summary>
        /// 1024 * 1024, so byte counts are reported in binary megabytes: 5,242,880 bytes becomes
        /// 5.0.
        /// </summary>
        private readonly double mbDivider = 1048576.0;

        private readonly string maintThreadName = "TW DB FullMaint";

        /// <summary>
        /// In bytes, added on top of twice the database size in VerifySpaceAvailable.
        /// </summary>
        private /// <summary>
        /// This is the MINIMUM buffer to keep space available _AFTER_ compact or repair.
        /// Using a factor of 2 in calculating available space should be conservative.
        /// </summary>
        readonly int driveSpaceBuffer = 1000000;
        
        // ****************
        // Properties
        // ****************
        private readonly int logLineBytesPerLine = 86;
        /// <summary>
        /// Aging only rewrites the file once at least this many lines are over the cap, so the log
        /// is not rewritten after every run that adds a line or two.
        /// </summary>
        private readonly int logAgeLinesHysteresis = 100;

        private bool isMaintanable = false;
        /// <summary>
        /// False when the connection string has no .sdf or the constructor threw; then the temp,
        /// maintenance and log paths may be left null.
        /// </summary>
        public bool IsMaintanable
        {
            get { return isMaintanable; }
        }

        /// See Databases.DbMaintStartup(IStatus statusSink) method for important comments.
        private IStatus statusSink = null;
        /// <summary>
        /// May be set after construction; every method that uses it checks for null first.
        /// </summary>
        public IStatus StatusSink
        {
            get { return statusSink; }
            set { statusSink = value; }
        }

        private string productionConnectionString = "";
        private string tempMaintConnectionString = "";
        private string maintConnectionString = "";

        public string MaintDbLogFullFilePath
        {
            get { return maintDbLogFullFilePath; }
        }

        private string productionDbDirectory;
        private string maintDbDirectory;
        private string productionDbFullFilePath;
        private string tempMaintDbFullFilePath;
        private string maintDbFullFilePath;
        private string maintDbLogFullFilePath;

        private bool runCompact = false;
        private bool runRepair = false;
        private TapWatchDataContext dataContext;
        
        /// <summary>
        /// Builds three connection strings and file paths from one ConnectionSettings. The
        /// production one uses DBName as given. The temp and maintenance ones use clones whose
        /// DBName gets a "TempMaint" or "Maint" prefix, and both live in the temp CacheDB's data
        /// directory. For DBName "Data.sdf" the files are TempMaintData.sdf and MaintData.sdf, and
        /// the log is MaintData.log.
        /// </summary>
        public SqlCeMaintenance(ConnectionSettings connSettings, int maxLogFileLines)
        {
            this.maxLogFileLines = maxLogFileLines;
            // With the default 86 bytes per line, 500 lines trigger at 43,000 bytes.
            nbrBytesToTriggerLogAging = maxLogFileLines * logLineBytesPerLine;
            if (maxLogFileLines == 0) System.Diagnostics.Debug.WriteLine("SqlCeMaintenance() maxLogFileLines==0, Log file aging turned off.", debugModuleName);

            try
            {
                CacheDB cacheDB = new CacheDB(connSettings);
                productionConnectionString = cacheDB.ConnectionString;
                productionDbDirectory = cacheDB.DataDirectory;
                productionDbFullFilePath = Path.Combine(productionDbDirectory, connSettings.DBName);
                 
                // Only do maintenance on CE databases.
                if (!productionConnectionString.Contains(sqlCeDbFileExtention))
                {
                    isMaintanable = false;
                    return;
                }

                // Cloning keeps the caller's settings unchanged while DBName is overwritten.
                ConnectionSettings tempMaintConnSettings = (ConnectionSettings)connSettings.Clone();
                tempMaintConnSettings.DBName = dbMaintenanceTempFilePrefix + connSettings.DBName;
                CacheDB tempMaintCacheDB = new CacheDB(tempMaintConnSettings);      // Filename will have prefix.
                tempMaintConnectionString = tempMaintCacheDB.ConnectionString;
                maintDbDirectory = tempMaintCacheDB.DataDirectory;
                tempMaintDbFullFilePath = Path.Combine(maintDbDirectory, tempMaintConnSettings.DBName);

                ConnectionSettings maintConnSettings = (ConnectionSettings)connSettings.Clone();
                maintConnSettings.DBName = dbMaintenanceFilePrefix + connSettings.DBName;
                CacheDB maintCacheDB = new CacheDB(maintConnSettings);      // Filename will have prefix.
                maintConnectionString = maintCacheDB.ConnectionString;
                maintDbFullFilePath = Path.Combine(maintDbDirectory, maintConnSettings.DBName);

                // Drops ".sdf" so the log sits beside the maintenance database with ".log"
                // instead.
                string strippedName = Path.GetFileNameWithoutExtension(maintDbFullFilePath);
                maintDbLogFullFilePath = Path.Combine(maintDbDirectory, strippedName + logExtention);

                isMaintanable = true;
            }
            catch (Exception e)
            {
                isMaintanable = false;
                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance constructor failed. Exception: " + e, debugModuleName);
            }
        }

        /// <summary>
        /// Compacts the maintenance copy, not production. SqlCeEngine.Compact writes a compacted
        /// database to the temp connection's file, and that file then replaces the maintenance
        /// file. It returns false on failure or abort; production is untouched either way.
        /// </summary>
        public bool CompactDb()
        {
            SqlCeEngine en = null;
            bool success = false;
            try
            {
                Cancellable();
                SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintStartCompact);
                // Clears leftovers from an earlier run, because Compact needs the destination file
                // to be absent. Failures here are only logged, and Compact itself then reports any
                // real problem.
                try
                {
                    File.Delete(tempMaintDbFullFilePath);
                    DirectoryInfo di = new DirectoryInfo(maintDbDirectory);
                    FileInfo[] files = di.GetFiles("sql*.tmp");
                    foreach (var f in files)
                    {
                        f.Delete();
                    }

                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.CompactDb() temp DB: " + tempMaintDbFullFilePath + " deletion failed.  Exception: " + e, debugModuleName);
                }

                en = new SqlCeEngine(maintConnectionString);
                en.Compact(tempMaintConnectionString);

                // File.Move throws if the destination exists, so the old maintenance file is
                // deleted first.
                File.Delete(maintDbFullFilePath);
                File.Move(tempMaintDbFullFilePath, maintDbFullFilePath);

                success = true;

                SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintCompactComplete);
                // Runs before restore, so the production file still has its pre-compaction size to
                // compare against.
                ComputeAndReportCompactionSizeDiff();
            }
            catch (ThreadAbortException)
            {
                SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintCompactCancelled);
                success = false;
            }
            catch (Exception ex)
            {
                SendStatusMsgLine(string.Format(Zenvatec.Properties.Resources.DbMaintCompactFailed, ex.ToString()));
                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.CompactDb() failed.  Exception: " + ex, debugModuleName);
                success = false;
            }
            finally
            {
                if(en != null) en.Dispose();
            }
            return success;
        }


        /// <summary>
        /// Returns 0.0 if the file cannot be read, for example when the path is null or the file is
        /// missing. With decimals = 1, 157,286,400 bytes gives 150.0.
        /// </summary>
        public double GetProductionDbSizeMB(int decimals)
        {
            double dbSizeMB = 0.0;
            try
            {
                FileInfo finfo = new FileInfo(productionDbFullFilePath);
                double dbSizeBytes = finfo.Length;
                dbSizeMB = Math.Round(dbSizeBytes / mbDivider, decimals);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.GetProductionDbSizeMB() failed.  Returning 0.  Exception: " + e, debugModuleName);
            }
            return dbSizeMB;
        }
        /// <summary>
        /// Reports production size against the compacted maintenance size. The message is built
        /// with zeros up front, so a failure while reading sizes still sends a line. For 120 MB
        /// against 80 MB it reports 120, 80 and a difference of 40; the difference is not rounded.
        /// </summary>
        private void ComputeAndReportCompactionSizeDiff()
        {
            double originalDbSizeMB = 0.0;
            double newDbSizeMB = 0.0;
            double sizeDiff = 0.0;
            string soFarSoGood = String.Format(Zenvatec.Properties.Resources.DbMaintCompactResults, Math.Round(originalDbSizeMB), Math.Round(newDbSizeMB), sizeDiff);
            try
            {
                FileInfo productionFinfo = new FileInfo(productionDbFullFilePath);
                FileInfo maintenanceFinfo = new FileInfo(maintDbFullFilePath);
                double dbSizeBytes = productionFinfo.Length;
                originalDbSizeMB = dbSizeBytes / mbDivider;
                dbSizeBytes = maintenanceFinfo.Length;
                newDbSizeMB = dbSizeBytes / mbDivider;
                sizeDiff = originalDbSizeMB - newDbSizeMB;
                soFarSoGood = String.Format(Zenvatec.Properties.Resources.DbMaintCompactResults, Math.Round(originalDbSizeMB), Math.Round(newDbSizeMB), sizeDiff);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.ComputeAndReportCompactionSizeDiff() failed.  Returning 0s.  Exception: " + e, debugModuleName);
            }
            SendStatusMsgLine(soFarSoGood);
        }

        /// <summary>
        /// Repairs the maintenance copy in place, because each Repair call uses the same connection
        /// string as source and destination. A failure in phase 2 or 3 reaches the outer catch and
        /// returns false.
        /// </summary>
        public bool RepairDb()
        {
            SqlCeEngine en = null;
            bool success = false;
            try
            {
                Cancellable();
                // Try recovering all possible rows first; if that fails, recover corrupted rows, then delete corrupted rows.
                en = new SqlCeEngine(maintConnectionString);
                SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintRepairPhase1Start);
                try
                {
                    en.Repair(maintConnectionString, RepairOption.RecoverAllPossibleRows);
                    success = true;
                }
                catch (Exception e)
                {
                    // Try phase 2.
                    SendStatusMsgLine(string.Format(Zenvatec.Properties.Resources.DbMaintRepairPhase1Failed, e.Message));
                    success = false;
                }
                // Phase 2 and phase 3 always run together; no check is made between them.
                if (!success)
                {
                    SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintRepairPhase2Start);
                    en.Repair(maintConnectionString, RepairOption.RecoverCorruptedRows);
                    SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintRepairPhase3Start);
                    en.Repair(maintConnectionString, RepairOption.DeleteCorruptedRows);
                    success = true;
                }
                SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintRepairComplete);
            }
            catch (ThreadAbortException)
            {
                SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintRepairCancelled);
                success = false;
            }
            catch (Exception ex)
            {
                SendStatusMsgLine(string.Format(Zenvatec.Properties.Resources.DbMaintRepairFailed, ex.ToString()));
                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.RepairDb() failed.  Exception: " + ex, debugModuleName);
                success = false;
            }
            finally
            {
                if (en != null) en.Dispose();
            }
            return success;
        }


        
        /// <summary>
        /// Stores the run options in fields, because the thread entry point takes no parameters and
        /// reads them from there. Background threads do not keep the process alive, so an exiting
        /// app stops an unfinished run.
        /// </summary>
        public void MaintDbAndRestoreThreaded(bool runCompact, bool runRepair, TapWatchDataContext dataContext)
        {
            this.runCompact = runCompact;
            this.runRepair = runRepair;
            this.dataContext = dataContext;
            try
            {
                // A second request while a run is active only sends a status line and returns.
                if ((maintThread != null) && (maintThread.IsAlive))
                {
                    SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintInProgress);
                    return;
                }
                maintThread = new Thread(MaintDbAndRestore);
                maintThread.Name = maintThreadName;
                maintThread.IsBackground = true;
                maintThread.Start();
            }
            catch (ThreadAbortException)
            {
                SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintCancelled);
            }
            catch (Exception e)
            {
                SendStatusMsgLine(string.Format(Zenvatec.Properties.Resources.DbMaintFailed, e.ToString()));
                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.FullMaintProductionDb() failed.  Exception: " + e, debugModuleName);
                throw e;
            }
        }

        /// <summary>
        /// Same run as the threaded version, but it blocks the caller until maintenance and log
        /// aging finish.
        /// </summary>
        public void MaintDbAndRestore(bool runCompact, bool runRepair, TapWatchDataContext dataContext)
        {
            this.runCompact = runCompact;
            this.runRepair = runRepair;
            this.dataContext = dataContext;
     
            MaintDbAndRestore();
        }
        /// <summary>
        /// Order: space check, copy production to maintenance, repair, compact, copy back, age log.
        /// Each step that fails ends the run with Completed(false) and leaves production as it was.
        /// Repair runs before compact. When only compaction is requested, success is still true
        /// from CreateMaintenceDB, so the repair-failure check passes.
        /// </summary>
        private void MaintDbAndRestore()
        {
            bool success = false;
            try
            {
                SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintStarting);
                if ((runCompact == false) && (runRepair==false))
                {
                    SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintNoOperation);
                    // Nothing requested is reported as a success to the sink.
                    Completed(true);        // Not a failure.
                    return;
                }

                success = VerifySpaceAvailable(runCompact, runRepair);
                if (!success)
                {
                    Completed(false);
                    return;
                }

                success = CreateMaintenceDB();
                if (!success)
                {
                    Completed(false);
                    return;
                }

                if (runRepair) 
                {
                    success = RepairDb();
                }
                if (!success)
                {
                    Completed(false);
                    return;
                }

                if (runCompact) 
                {
                    success = CompactDb();
                }
                if (!success)
                {
                   Completed(false);
                   return;
                }

                // Its result is not checked; the completion line and Completed(success) follow
                // either way.
                success = RestoreMaintDbToProduction();
                
                AgeDbMaintLog();
                
                SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintComplete);
                
            }
            catch (ThreadAbortException)
            {
                SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintCancelled);
                success = false;
            }
            catch (Exception ex)
            {
                SendStatusMsgLine(string.Format(Zenvatec.Properties.Resources.DbMaintFailed, ex.ToString()));
                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.FullMaintDbThreaded() failed.  Exception: " + ex, debugModuleName);
                success = false;
            }
            Completed(success);
        }

        /// <summary>
        /// Needs twice the production file size plus 1,000,000 bytes whether compacting or
        /// repairing. A 50 MB file (52,428,800 bytes) needs 105,857,600 bytes. With neither flag
        /// set the requirement is 0, so the check always passes. It throws if the production file
        /// cannot be read.
        /// </summary>
        public bool VerifySpaceAvailable(bool compact, bool repair)
        {
            bool bRetVal;

            FileInfo finfo = new FileInfo(productionDbFullFilePath);
            long dbSize = finfo.Length;
            long minSpaceNeeded = 0;

            if (compact) 
            {
                // Better than 2 times is possible, but can't regain more space than we loose to ensure we are conservative.  Note this is a minimum, no vacuum space can ever be regained with a SQLCE database.
                minSpaceNeeded = dbSize * 2 + driveSpaceBuffer;
            }
            else if (repair) 
            {
                minSpaceNeeded = dbSize * 2 + driveSpaceBuffer;
            }

            // Measured for the production file's drive, while the copies go to the maintenance
            // directory.
            long availDriveSpace = Utility.GetAvailDriveSpace (productionDbFullFilePath);

            if (minSpaceNeeded > availDriveSpace)
            {
                string msg =  string.Format (
                    Zenvatec.Properties.Resources.DbMaintNotEnoughSpace.ToString(), productionDbFullFilePath, 
                    minSpaceNeeded, availDriveSpace );
                SendStatusMsgLine(msg);
                bRetVal = false;
            }
            else
            { bRetVal = true; }
            return bRetVal;
        }

        /// <summary>
        /// Copies production to the maintenance path, deleting any old copy first, because
        /// File.Copy without overwrite throws when the target exists. The sink is told the step
        /// cannot be cancelled while the copy runs. Exceptions propagate to the caller, which in
        /// MaintDbAndRestore become a failed run.
        /// </summary>
        public bool CreateMaintenceDB()
        {
            NonCancellable();
            SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintCreateDb);
            File.Delete(maintDbFullFilePath);
            File.Copy(productionDbFullFilePath, maintDbFullFilePath);
            SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintCreateDbComplete);
            Cancellable();
            return true;
        }

        /// <summary>
        /// Overwrites production with the maintenance copy, then deletes the copy. The sink is told
        /// the step cannot be cancelled until both file operations finish.
        /// </summary>
        public bool RestoreMaintDbToProduction()
        {
            NonCancellable();
            SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintRestoreDb);
            File.Copy(maintDbFullFilePath, productionDbFullFilePath, true);
            File.Delete(maintDbFullFilePath);
            SendStatusMsgLine(Zenvatec.Properties.Resources.DbMaintRestoreDbComplete);
            Cancellable();
            return true;
        }

        /// <summary>
        /// Thread.Abort raises ThreadAbortException inside the running step. Nothing happens if no
        /// thread was started or it has already ended, which includes runs started through the
        /// synchronous MaintDbAndRestore.
        /// </summary>
        public void CancelMaintenaceOperation()
        {
            if ((maintThread != null) && (maintThread.IsAlive))
            {
                maintThread.Abort();
            }
        }

        /// <summary>
        /// Never throws. With a sink, the sink decides where the line goes; any exception it raises
        /// is only written to debug output. The 1 ms sleep gives other threads a chance to run
        /// between messages.
        /// </summary>
        public void SendStatusMsgLine(string msg)
        {
            try
            {
                if (statusSink != null)
                {
                    try
                    {
                        statusSink.AddStatusMsgLine(msg);
                        Thread.Sleep (1);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Debug.WriteLine("SqlCeMaintenance().SendStatusMsgLine failed.  OK sometimes. Orig Msg: " + msg + " Exception: " + e, debugModuleName); ;
                    }
                }
                else
                {
                    // Be careful.  statusSink might not have been set until later, so early calls might lack a sink, which would be fine.
                    System.Diagnostics.Debug.WriteLine("No status sink. " + msg, debugModuleName);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.SendStatusMsgLine() Failed. Exception: " + e, debugModuleName);
            }
        }

        /// <summary>
        /// Without a sink, completion is not reported anywhere.
        /// </summary>
        public void Completed(bool success)
        {
            if (statusSink != null)
            {
                Cancellable();      // Because completed causes a user button to be displayed.
                statusSink.Completed(success);
                Thread.Sleep(1);    // Any MUCH greater than this appears to cause problems.
            }
        }

        /// <summary>
        /// Both toggles tell the sink whether cancelling is offered; they do not block
        /// Thread.Abort.
        /// </summary>
        private void Cancellable()
        {
            if (statusSink != null)
            {
                statusSink.Cancellable();
                Thread.Sleep(1);
            }
        }

        private void NonCancellable()
        {
            if (statusSink != null)
            {
                statusSink.NonCancellable();
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Local time, in the current culture's default DateTime format, with the newline included,
        /// so appended messages each take one line.
        /// </summary>
        public string FormatDbMaintLogMsg(string rawMsg)
        {
            return DateTime.Now + ": " + rawMsg + Environment.NewLine;
        }

        /// <summary>
        /// Skips silently when the log path was never set, as for non-.sdf databases or a failed
        /// constructor. I/O errors are only written to debug output.
        /// </summary>
        public void AppendFormattedMsgToDbMaintLog(string formattedMsg)
        {
            try
            {
                if (maintDbLogFullFilePath  != null && formattedMsg != null) File.AppendAllText(maintDbLogFullFilePath, formattedMsg); 
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.AppendFormattedMsgToDbMaintLog() Failed. 'File busy' can be expected if DB Compact or Repair restarted.  Exception: " + e.Message, debugModuleName);
            }
        }
        /// <summary>
        /// ILog entry point, which writes one timestamped line straight to the maintenance log.
        /// </summary>
        public void Log(string msg)
        {
            AppendFormattedMsgToDbMaintLog(FormatDbMaintLogMsg(msg));
        }

        // Just in case something goes wrong with aging, verify with the wider if statements.
        public void AgeDbMaintLog()
        {
            // Two gates keep the full read for when it can pay off: first the byte-size estimate,
            // then the line count. With a cap of 1000, a 1150-line file loses its oldest 150
            // lines. A 1050-line file is left alone because 50 is under the 100-line hysteresis.
            try
            {
                if (!IsMaintanable) return;
                if (maxLogFileLines == 0) return;
                FileInfo maintLogFinfo = new FileInfo(maintDbLogFullFilePath);
                long currentBytes = maintLogFinfo.Length;
                if (currentBytes < nbrBytesToTriggerLogAging) return;

                string[] logFileLines = File.ReadAllLines(maintDbLogFullFilePath);
                int nbrLinesToRemove = logFileLines.Length - maxLogFileLines;
                if (nbrLinesToRemove < logAgeLinesHysteresis) return;

                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.AgeDbMaintLog() Aging file: " + maintDbLogFullFilePath + ". currentBytes: "+ currentBytes + ". nbrBytesToTrigger: "+ nbrBytesToTriggerLogAging + 
                    ".  maxLogFileLines: " + maxLogFileLines + ". current logFileLines: " + logFileLines + ". number lines to remove: " + nbrLinesToRemove ,  debugModuleName);
                string[] newLogFileLines = new string[maxLogFileLines];
                // Keeps the newest maxLogFileLines lines, starting at the first line not removed.
                Array.Copy(logFileLines, nbrLinesToRemove, newLogFileLines, 0, maxLogFileLines);
                File.WriteAllLines(maintDbLogFullFilePath, newLogFileLines);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("SqlCeMaintenance.AgeDbMaintLog() Failed.  maxLogFileLines = " + maxLogFileLines + ".  Exception: " + e, debugModuleName);
            }
        }
    }
}
