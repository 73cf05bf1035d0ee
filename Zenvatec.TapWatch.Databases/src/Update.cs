/*
 * Brings the database up to the schema and content this program expects, and deletes old log rows
 * for each property. CheckDatabaseVersion first calls Setup, which stores the context and status
 * sink in static state that every private step method reads. It then compares the newest
 * DatabaseInfo version with the newest Versions entry and walks the newer entries in four passes:
 * pre-actions, SQL scripts plus a DatabaseInfo row, actions, and post-actions. The purge methods
 * are a separate path: PurgeDataAllProperties picks the properties that are due, PurgeLogData
 * covers three log tables for one property, and PurgeData builds and runs each DELETE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Forms;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases
{
    /// <summary>
    /// All state here is static, so DataContext, StatusForm and DatabaseInfo are shared by every
    /// caller in the process. Calling Setup, or the public CleanupUnitTable, replaces them for
    /// whatever code uses them next.
    /// </summary>
    public static class Update
    {
        #region Enums
        /// <summary>
        /// Success is the starting value of every ResultDetail. Updated is set only by
        /// InsertDatabaseInfo after a version row is saved. Failure is set by any step that caught
        /// an exception. OlderProgramVersion is returned only by CheckDatabaseVersion, when the
        /// stored version is above every entry in Versions.
        /// </summary>
        public enum ResultCode
        {
            Success,
            Failure,
            Updated,
            OlderProgramVersion
        }

        /// <summary>
        /// CheckDatabaseVersion sorts Versions by this value before the version string. Schema is
        /// declared first, so every schema entry runs before any content entry in each pass: the
        /// 1.07 content entry runs after the 1.44 schema entry.
        /// </summary>
        public enum ChangeType
        {
            Schema,
            Content
        }

        /// <summary>
        /// Each value's number matches the two digits after the point of the Versions entry making
        /// that change. For example, AddSerialPort = 17 pairs with 1.17, which adds SerialPort, and
        /// AddNetworkModelIDToCheckinStateTable = 44 pairs with 1.44.
        /// </summary>
        public enum UpdateDetail
        {
            AddVersioning = 0,
            AddLoggerWareDatabaseIndex = 1,
            AddPropertyID1 = 2,
            AlterRDLInfo = 3,
            AddDataLoggerSpec = 4,
            AddPropertyID2 = 5,
            AddError = 6,
            DeleteDefaultRAS = 7,
            AddLogColumns = 8,
            AddPurgeDataAfterSync = 9,
            AddPropertyID3 = 10,
            AddNotes = 11,
            AddAction = 12,
            UpdateModified = 13,
            ChangeCountFactor = 14,
            AddIsColumns = 15,
            ChangeMeterName = 16,
            AddSerialPort = 17,
            AddOnError = 18,
            AddIsTemporary = 19,
            CleanupUnitTable = 20,
            AddRdlConnectionMethod = 21,
            AddRepeaterNetworkModelID = 22,
            DeleteReadsGridLayout = 23,
            AddFaSiteType = 24,
            AddNumberOfGateways = 25,
            AddGatewayPort = 26,
            ChangeEx5040BName = 27,
            AddCreatedByTW3DatabaseVersionCreated = 28,
            AddDeviceType = 29,
            AddDSTEnabled = 30,
            AddTapWatchComFields = 31,
            AddIsTapWatchComSiteToProperty = 32,
            AddPermissionsToAccessKey = 33,
            FixAllowIpConnectColumn = 34,
            AddReadsPeriod = 35,
            AddDataLoggerSecureMode = 36,
            AddAppendTimestampToOutFilename = 37,
            AddSchedulerRetriesAndBigData = 38,
            IndexTransmitterPeriodicStatePeriod = 39,
            IndexTransmitterPeriodicStatePeriodSequencePeriod = 40,
            CleanupMeterUnitAssociations = 41,
            AddCheckinFieldsToSystemSettingsAndProperty = 42,
            AddNewMetersV43 = 43,
            AddNetworkModelIDToCheckinStateTable = 44,
        }

        /// <summary>
        /// PurgeData reads its device argument only for All. The other two members ignore the
        /// device and add a date cutoff on the column that LogTables gives for the table.
        /// </summary>
        public enum PurgeType
        {
            // Delete all records regardless of date.
            All,
            // Delete records older than the system default time period.
            DefaultPeriod,
            // Delete records older than the property retention days.
            LogDataRetentionDays
        }

        /// <summary>
        /// PurgeData and PurgeLogByDays concatenate these member names into DELETE statements as
        /// table names, so each name must match its table exactly. Each member also needs an entry
        /// in LogTables, or date-based purges of it throw.
        /// </summary>
        public enum LogTable
        {
            CheckinState,
            DataLoggerMessage,
            TransmitterPeriodicState,
            AppointmentEventLog,
            AppointmentEvent
        }

        #endregion Enum

        #region Events

        /// <summary>
        /// Hook that the 1.07 post-action calls, with the Details as sender and null arguments.
        /// When nothing is assigned, 1.07 is still recorded in DatabaseInfo but changes nothing.
        /// </summary>
        public static EventHandler DeleteRasEntryIfExists { get; set; }

        #endregion Events

        #region Structs

         /// <summary>
         /// Outcome of one step. Methods that change rows also set IsDataModified, while
         /// CheckDatabaseVersion reads only ResultCode.
         /// </summary>
         public class ResultDetail
        {
            public ResultDetail()
            {
                ResultCode = ResultCode.Success;
                IsDataModified = false;
            }
            public ResultCode ResultCode { get; set; }
            public bool IsDataModified { get; set; }
        }

        /// <summary>
        /// One SQL statement of a version, run in list order by ExecuteScripts through
        /// ExecuteCommand. ThrowException lets an exception escape instead of becoming Failure.
        /// StopAllOnError ends the remaining scripts of the same version after a failure.
        /// DoNotProcessActionOnError, or a null Action, skips the per-script Action.
        /// </summary>
        public class Script
        {
            public string Text { get; set; }
            public Action Action { get; set; }
            public bool ThrowException { get; set; }
            public bool DoNotProcessActionOnError { get; set; }
            public bool StopAllOnError { get; set; }
        }

        /// <summary>
        /// Declared inside Update, this delegate hides System.Action for all code in the class.
        /// Every Action member here therefore has this signature and receives the Details it
        /// belongs to.
        /// </summary>
        public delegate ResultDetail Action(Details databaseVersion);
        /// <summary>
        /// One numbered change to the database. Its ID becomes the primary key of the DatabaseInfo
        /// row, so IDs must differ between entries. Result carries the outcome of the scripts pass
        /// into the action pass.
        /// </summary>
        public class Details
        {
            /// <summary>
            /// Scripts starts empty, so a content-only entry can omit its script list and still
            /// pass through the scripts pass to get its DatabaseInfo row.
            /// </summary>
            public Details()
            {
                CompleteScript = string.Empty;
                Scripts = new List<Script>();
                Result = new ResultDetail();
            }
            public Guid ID { get; set; }
            public ChangeType ChangeType { get; set; }
            /// <summary>
            /// Parsed with double.Parse to compare and sorted as a string, so it must keep the 1.NN
            /// form. A string such as 1.100 parses to 1.1 and would count as older than 1.44, so it
            /// would never run.
            /// </summary>
            public string Version { get; set; }
            public string Comment { get; set; }
            public List<Script> Scripts { get; set; }

            /// <summary>
            /// PreAction and PostAction are called with the Details as sender and null EventArgs,
            /// each in its own pass. Their exceptions are not caught by CheckDatabaseVersion, and
            /// their outcome is not written to Result.
            /// </summary>
            public EventHandler PreAction { get; set; }
            public Action Action { get; set; }
            public EventHandler PostAction { get; set; }
            /// <summary>
            /// Grows by each statement that ran without error, each followed by a semicolon.
            /// InsertDatabaseInfo stores it as the row's Script.
            /// </summary>
            public string CompleteScript { get; set; }
            /// <summary>
            /// Read in the action pass: when set and Result is not Success, this entry's Action is
            /// skipped.
            /// </summary>
            public bool DoNotProcessActionOnError { get; set; }
            /// <summary>
            /// When set and the scripts leave Failure, the scripts pass stops before this version's
            /// DatabaseInfo row is written.
            /// </summary>
            public bool StopAllOnError { get; set; }
            public ResultDetail Result { get; set; }
        }

        #endregion

        #region Variables

        private static readonly string ApplicationDataFolder = Environment.GetFolderPath(
            Environment.SpecialFolder.ApplicationData) + @"\TapWatch3";
        /// <summary>
        /// The upgrade catalogue. WriteInitialVersion treats the last entry as the current version,
        /// so new entries must be appended at the end with the next higher version string. An
        /// entry's Version must not change once shipped, because the stored Version string alone
        /// decides which entries still run on a database.
        /// </summary>
        public static readonly List<Details> Versions
            = new List<Details>
            {
                new Details
                {
                    // On a database without a DatabaseInfo table, the read in CheckDatabaseVersion
                    // fails and the version becomes 0. This entry then runs first, creating the
                    // table that its own row is inserted into right afterwards.
                    ID = new Guid("3473D026-2590-4edc-8E03-8E9C43C7C8A7"),
                    Version = "1.00",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add versioning and create DatabaseInfo table.",
                    Scripts = new List<Script>
                    {
                        new Script
                        {
                            Text = "CREATE TABLE DatabaseInfo(ID UNIQUEIDENTIFIER PRIMARY KEY, Modified datetime NOT NULL, Version nvarchar(4000) NOT NULL, Script nvarchar(4000) NULL, Comments nvarchar(4000) NULL)"
                        },
                        new Script
                        {
                            Text = "CREATE TABLE NetworkModel(ID UNIQUEIDENTIFIER PRIMARY KEY, Modified datetime NOT NULL, Name nvarchar(4000) NOT NULL, SystemCode nvarchar(4000) NOT NULL, LoggerWareDatabaseIndex int NOT NULL)"
                        }
                    },
                    Action = null
                },
                new Details
                {
                    ID = new Guid("D5A1D522-7DB6-46cc-B91E-564005AD2332"),
                    Version = "1.01",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column LoggerWareDatabaseIndex to MeterModel, TransmitterModel, and UtilityType. Add columns Code and Kind to DataLoggerMessage.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Repeater ADD LoggerWareNetworkModelIndex int NULL"},
                        new Script {Text = "ALTER TABLE MeterModel ADD LoggerWareDatabaseIndex int NULL"},
                        new Script {Text = "ALTER TABLE TransmitterModel ADD LoggerWareDatabaseIndex int NULL"},
                        new Script {Text = "ALTER TABLE UtilityType ADD LoggerWareDatabaseIndex int NULL"},
                        // Flush the tables since the database is such a mess.
                        new Script {Text = "DELETE FROM DataLoggerMessage"},
                        new Script {Text = "ALTER TABLE DataLoggerMessage ADD Kind nvarchar(4000) NULL"},
                        new Script {Text = "ALTER TABLE DataLoggerMessage ADD Code nvarchar(4000) NULL"}
                    },
                    Action = PopulateLookupTables
                },
                new Details
                {
                    // Affects CheckinState table. No script to update column, just reference to populate.
                    ID = new Guid("775BFAA4-75E8-4483-A125-3095C0B9554F"),
                    Version = "1.02",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column PropertyID to CheckinState.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE CheckinState ADD PropertyID UNIQUEIDENTIFIER NULL"}
                    },
                    Action = UpdateCheckinStateTable
                },
                new Details
                {
                    ID = new Guid("775BFAA4-75E8-4483-A125-3095C0B9555F"),
                    Version = "1.03",
                    ChangeType = ChangeType.Schema,
                    Comment = "Alter columns DataLoggerBiosRevision, Name, and GatewayLocation in Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ALTER COLUMN Name nvarchar(4000)"},
                        new Script {Text = "ALTER TABLE Property ALTER COLUMN DataLoggerBiosRevision nvarchar(4000)"},
                        new Script {Text = "ALTER TABLE Property ALTER COLUMN GatewayLocation nvarchar(4000)"}
                    }
                },
                new Details
                {
                    ID = new Guid("775BFAA4-75E8-4483-A126-3095C0B9555F"),
                    Version = "1.04",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column DataLoggerSpecs to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD DataLoggerSpecs nvarchar(4000) NULL"}
                    }
                },
                new Details
                {
                    // Affects TransmitterPeriodicState table. No script to update column, just reference to populate.
                    ID = new Guid("30648937-5D7C-4b6c-845D-911EDBA2FA7E"),
                    Version = "1.05",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column PropertyID to TransmitterPeriodicState table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE TransmitterPeriodicState ADD PropertyID UNIQUEIDENTIFIER NULL"}
                    },
                    Action = UpdateTransmitterPeriodicStateTable
                },
                new Details
                {
                    ID = new Guid("52869034-60E9-444e-B72C-D87E2FD15160"),
                    Version = "1.06",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column Error to AppointmentEvent and AppointmentEventLog tables.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE AppointmentEvent ADD Error nvarchar(4000) NULL"},
                        new Script {Text = "ALTER TABLE AppointmentEventLog ADD Error nvarchar(4000) NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("52869034-60E9-444e-B72C-D87E2FD15175"),
                    Version = "1.07",
                    ChangeType = ChangeType.Content,
                    Comment = "Delete default RAS entry for Idle Timeout.",
                    PostAction = (s, e) => { if (DeleteRasEntryIfExists != null) DeleteRasEntryIfExists(s, e); }
                },
                new Details
                {
                    ID = new Guid("43AE97E2-AD17-4601-9448-311F78BD15CA"),
                    Version = "1.08",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add columns LogDataRetentionDays and LogDataLastPurged to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD LogDataRetentionDays int NULL"},
                        new Script {Text = "ALTER TABLE Property ADD LogDataLastPurged datetime NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("6371142B-A5E6-4f54-8636-A30E9F24F411"),
                    Version = "1.09",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column PurgeDataAfterSync to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD PurgeDataAfterSync bit NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("A2AE1472-70A9-4c24-A3AC-8588C188AEFA"),
                    Version = "1.10",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column PropertyID to Unit and Meter tables and column TruncateDataOnExcelExport to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Unit ADD PropertyID UNIQUEIDENTIFIER NULL"},
                        new Script {Text = "ALTER TABLE Meter ADD PropertyID UNIQUEIDENTIFIER NULL"},
                        new Script {Text = "ALTER TABLE Property ADD TruncateDataOnExcelExport bit NULL"}
                    },
                    Action = UpdateUnitMeterTables
                },
                new Details
                {
                    ID = new Guid("ECC6538E-19E6-4790-9488-56929CBDE041"),
                    Version = "1.11",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column Notes to AccessKey and AccessKeyHistory tables.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE AccessKey ADD Notes nvarchar(4000) NULL"},
                        new Script {Text = "ALTER TABLE AccessKeyHistory ADD Notes nvarchar(4000) NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("0645B5F0-4D72-46d6-AC1A-E9D06C70B183"),
                    Version = "1.12",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column Action to Property, Building, Unit, Transmitter, Meter, Repeater, and ServiceNote tables.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD Action int NULL"},
                        new Script {Text = "ALTER TABLE Building ADD Action int NULL"},
                        new Script {Text = "ALTER TABLE Unit ADD Action int NULL"},
                        new Script {Text = "ALTER TABLE Transmitter ADD Action int NULL"},
                        new Script {Text = "ALTER TABLE Meter ADD Action int NULL"},
                        new Script {Text = "ALTER TABLE Repeater ADD Action int NULL"},
                        new Script {Text = "ALTER TABLE ServiceNote ADD Action int NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("583707C7-01EB-4cbc-A667-6E3CE3B7A301"),
                    Version = "1.13",
                    ChangeType = ChangeType.Content,
                    Comment = "Update Modified column for Building, Unit, Transmitter, Meter, Repeater, and ServiceNote tables.",
                    Action = UpdateModifiedColumn
                },
                new Details
                {
                    // Minol Minomess changed to 1.
                    ID = new Guid("790242F0-AFC9-4be5-A396-9A2098C9B1DA"),
                    Version = "1.14",
                    ChangeType = ChangeType.Content,
                    Comment = "Change count factor for Minol Minomess from 10 to 1.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "UPDATE MeterModel SET CountFactor=1 WHERE ID='263C70EB-C60D-4f5d-B1F2-EE821005B497'"},
                    }
                },
                new Details
                {
                    ID = new Guid("F13D257A-16A1-4ce4-9235-B5AAE5E9B012"),
                    Version = "1.15",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add columns IsJammed, IsNoAC, IsRapid, and IsAsleep to CheckinState table and IsRapid and IsAsleep to TransmitterPeriodicState table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE CheckinState ADD IsJammed bit NULL"},
                        new Script {Text = "ALTER TABLE CheckinState ADD IsNoAC bit NULL"},
                        new Script {Text = "ALTER TABLE CheckinState ADD IsRapid bit NULL"},
                        new Script {Text = "ALTER TABLE CheckinState ADD IsAsleep bit NULL"},
                        new Script {Text = "ALTER TABLE TransmitterPeriodicState ADD IsRapid bit NULL"},
                        new Script {Text = "ALTER TABLE TransmitterPeriodicState ADD IsAsleep bit NULL"}
                    }
                },
                new Details
                {
                    // Change from Water Monitor MIC to MeterLogix POU MIC.
                    ID = new Guid("3FC9B60F-0D7A-4e7b-95AD-FC5FA08D5E97"),
                    Version = "1.16",
                    ChangeType = ChangeType.Content,
                    Comment = "Change Water Monitor MIC to MeterLogix POU MIC.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "UPDATE MeterModel SET Name='MeterLogix POU MIC' WHERE ID='7e56c37d-5cbc-4f09-8a19-d17be06e10ea'"}
                    }
                },
                new Details
                {
                    // Add Serial Port to Sync Settings.
                    ID = new Guid("7A002912-EA86-489f-97FE-E37EF372D491"),
                    Version = "1.17",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column SerialPort to SystemSettings table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE SystemSettings ADD SerialPort nvarchar(4000) NULL"},
                        new Script {Text = string.Format("UPDATE SystemSettings SET SerialPort='{0}'", Properties.Resources.ProbeText)}
                    }
                },
                new Details
                {
                    ID = new Guid("453BE042-0E54-430f-887C-63C47C4D9F7D"),
                    Version = "1.18",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add columns OnErrorFileDestination and ProcessOnError to SystemSettings table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE SystemSettings ADD ProcessOnError bit NULL"},
                        new Script {Text = "ALTER TABLE SystemSettings ADD OnErrorFileDestination nvarchar(4000) NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("FC3F445C-CA2A-4619-B03A-EDF3ED001319"),
                    Version = "1.19",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column IsTemporary to TransmitterPeriodicState table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE TransmitterPeriodicState ADD IsTemporary bit NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("583707C7-01EB-4cbc-A667-6E3CE3B7A3FF"),
                    Version = "1.20",
                    ChangeType = ChangeType.Content,
                    Comment = "Cleanup duplicate units from Unit table.",
                    Action = CleanupUnitTable
                },
                new Details
                {
                    ID = new Guid("7A002913-EA86-489f-97FE-E37EFF72D491"),
                    Version = "1.21",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column RdlConnectionMethod to SystemSettings table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE SystemSettings ADD RdlConnectionMethod nvarchar(4000) NULL"},
                        new Script {Text = string.Format("UPDATE SystemSettings SET RdlConnectionMethod='{0}'", Properties.Resources.AutoText)}
                    }
                },
                new Details
                {
                    ID = new Guid("31658937-5D7C-4b6c-845D-911EDBA2FA7E"),
                    Version = "1.22",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column NetworkModelID to Repeater table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Repeater ADD NetworkModelID UNIQUEIDENTIFIER NULL"}
                    },
                    PostAction = UpdateRepeaterTable
                },
                new Details
                {
                    ID = new Guid("31658937-5D7C-4b6c-845D-FFFEDBA2FA7E"),
                    Version = "1.23",
                    ChangeType = ChangeType.Content,
                    Comment = "Delete reads grid layout.",
                },
                new Details
                {
                    ID = new Guid("FABF445C-CA2A-4F19-B03A-EDF3ED001319"),
                    Version = "1.24",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column FaSiteType to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD FaSiteType int NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("E1B5D0C6-6E19-46bb-B8D1-8048CE8894DB"),
                    Version = "1.25",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column NumberOfGateways to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD NumberOfGateways int NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("CA8958F8-BF58-445b-946F-74E167F217C7"),
                    Version = "1.26",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column GatewayPort to CheckinState table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE CheckinState ADD GatewayPort int NULL"}
                    },
                    PostAction = UpdateRepeaterTable
                },
                new Details
                {
                    ID = new Guid("69B0D73D-4060-42f0-BEC1-8978065EBDAB"),
                    Version = "1.27",
                    ChangeType = ChangeType.Content,
                    Comment = "Change Name for Ex5040B from E*5040B to E*5040.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "UPDATE NetworkModel SET Name='E*5040' WHERE ID='80073e3f-61ae-47e6-b276-bc02ead415b9'"}
                    }
                },
                new Details
                {
                    ID = new Guid("5DBAC1F6-51B2-404a-B3D8-775D4A92B6BB"),
                    Version = "1.28",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column SiteSchemaVersion to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD SiteSchemaVersion nvarchar(4000) NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("67C7E029-ABD1-4561-A686-2E908EBAAD68"),
                    Version = "1.29",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column DeviceType to NetworkModel table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE NetworkModel ADD DeviceType int NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("EA4F16F6-DDF8-4267-A77B-D878AC77A23C"),
                    Version = "1.30",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column DSTEnabled to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD DSTEnabled bit NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("453BF042-0F55-430f-887C-63C47C4D9F7E"),
                    Version = "1.31",
                    ChangeType = ChangeType.Schema,
                    Comment =
                        "Add columns FieldsChanged, DataLoggerModel and DataLoggerSerialNumber to Property table. " +
                        "Add columns TapWatchComUsername and TapWatchComPassword to SystemSettings table",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD FieldsChanged nvarchar(4000) NULL"},
                        new Script {Text = "ALTER TABLE Property ADD DataLoggerModel nvarchar(4000) NULL"},
                        new Script {Text = "ALTER TABLE Property ADD DataLoggerSerialNumber nvarchar(4000) NULL"},
                        new Script {Text = "ALTER TABLE SystemSettings ADD TapWatchComUsername nvarchar(4000) NULL"},
                        new Script {Text = "ALTER TABLE SystemSettings ADD TapWatchComPassword nvarchar(4000) NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("DBAFD517-7974-426f-8947-6DF06C3A3A9C"),
                    Version = "1.32",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column IsTapWatchComSite to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD IsTapWatchComSite bit NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("E2269F79-9512-4e14-BADD-5AB0821EB5E5"),
                    Version = "1.33",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add column AllowIpConnect to AccessKey and AccessKeyHistory tables.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE AccessKey ADD AllowIpConnect bit NULL"},
                        new Script {Text = "ALTER TABLE AccessKeyHistory ADD AllowIpConnect bit NULL"}
                    }
                },
                new Details
                {
                    // Column name was spelled iIpConnect in AccessKeyHistory table.
                    ID = new Guid("E2269FFF-9512-4e14-BADD-5AB0821EB5E5"),
                    Version = "1.34",
                    ChangeType = ChangeType.Schema,
                    Comment = "Fix column AllowIpConnect in AccessKeyHistory table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE AccessKeyHistory DROP COLUMN AllowIpConnect"},
                        new Script {Text = "ALTER TABLE AccessKeyHistory ADD AllowIpConnect bit NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("D6FCCFD7-F2E6-4403-ACDF-6324D7AE8161"),
                    Version = "1.35",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add ReadsPeriod to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD ReadsPeriod int NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("FF0D4824-DDAA-4de3-9E10-C51CC4CBB2D6"),
                    Version = "1.36",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add DataLoggerSecureMode to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE Property ADD DataLoggerSecureMode int NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("29246818-2C83-44c4-9752-854AE31A695D"),
                    Version = "1.37",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add AppendTimestampToOutFilename to SystemSettings table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE SystemSettings ADD AppendTimestampToOutFilename bit NULL"}
                    }
                },
                new Details
                {
                    ID = new Guid("7ac1198f-3d53-4a85-b424-d304fb257693"),
                    Version = "1.38",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add SchedulerRetries to SystemSettings, BigData to Appointment tables.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "ALTER TABLE SystemSettings ADD SchedulerRetries int NULL"},
                        new Script {Text = "ALTER TABLE Appointment ADD BigData image NULL"}
                    },
                    PostAction = UpdateAppointment,
                    Action = PopulateMeterTables
                },
                new Details
                {
                    ID = new Guid("5AF9D3F7-DB49-40e8-A8B1-F8BE7AB35898"),
                    Version = "1.39",
                    ChangeType = ChangeType.Schema,
                    Comment = "Create index for Period on TransmitterPeriodicState table." + Environment.NewLine +
                              "NOTE: This process may take up to one hour to complete for large systems.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "CREATE INDEX TransmitterPeriodicState_Period ON TransmitterPeriodicState (PropertyID, Period)"}
                    }
                },
                new Details
                {
                    ID = new Guid("77226487-97D6-478F-826D-B965F4F95CC1"),
                    Version = "1.40",
                    ChangeType = ChangeType.Schema,
                    Comment = "Create index for Period, SequenceNumber on TransmitterPeriodicState table.",
                    Scripts = new List<Script>
                    {
                        new Script
                        {
                            // PurgeData filters TransmitterPeriodicState deletes by PropertyID and
                            // compares Period, which are the two leading columns of this index.
                            Text =
                                "CREATE INDEX TransmitterPeriodicState_Period_SequenceNumber ON TransmitterPeriodicState (PropertyID, Period, SequenceNumber)"
                        }
                    }
                },
                new Details
                {
                    ID = new Guid("34EB7C4F-3CF4-46B8-BACA-D7C6335BEFAE"),
                    Version = "1.41",
                    ChangeType = ChangeType.Content,
                    Comment = "Re-map Meters to Units to ensure there is a 1-to-1 relationship.",
                    PostAction = UnitMeterCleanup
                },
                new Details
                {
                    ID = new Guid("B0B683FA-2ABC-45C1-8628-1FA7CDC3589F"),
                    Version = "1.42",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add SyncCheckins to SystemSettings table, and CheckinCount, TotalDeviceCheckinCount and CheckinLatest to Property table.",
                    Scripts = new List<Script>
                    {
                        new Script {Text = "DELETE FROM MeterModelTransmitterModel"},
                        new Script {Text = "ALTER TABLE SystemSettings ADD SyncCheckins bit NULL"},
                        new Script {Text = "ALTER TABLE Property ADD CheckinCount int NULL"},
                        new Script {Text = "ALTER TABLE Property ADD TotalDeviceCheckinCount int NULL"},
                        new Script {Text = "ALTER TABLE Property ADD CheckinLatest datetime NULL"}
                    },
                    StopAllOnError = true,
                    PostAction = Version142PostAction
                },
                new Details
                {
                    ID = new Guid("9C9A9A43-EE78-4136-8709-F8D3EAF7BA04"),
                    Version = "1.43",
                    ChangeType = ChangeType.Content,
                    Comment = "Add SpireMT 280W meter to MeterModel table.",
                    Action = PopulateMeterTables
                },
                new Details
                {
                    ID = new Guid("7D69EB2F-2EC9-4522-BA94-51AECF5EB753"),
                    Version = "1.44",
                    ChangeType = ChangeType.Schema,
                    Comment = "Add NetworkModelID to CheckinState table.",
                    Scripts = new List<Script> {new Script {Text = "ALTER TABLE CheckinState ADD NetworkModelID UNIQUEIDENTIFIER NULL"}}
                }
            };

        /// <summary>
        /// Version142PostAction compares a check-in's GatewayPort only with the first entry here,
        /// 14709.
        /// </summary>
        public static List<int> MuxPorts = new List<int>{ 14709, 14710 };

        [NonSerialized]
        private static readonly ReaderWriterLockSlim _lock = Locks.GetLockInstance(LockRecursionPolicy.NoRecursion);

        /// <summary>
        /// Backing field for DataContext. Setup sets it, and every private step method reads it
        /// through the property.
        /// </summary>
        private static DataEntities.TapWatchDataContext _dataContext;

        /// <summary>
        /// Receives progress text from StatusFormText whenever it is not null. Both Setup and the
        /// public CleanupUnitTable overload replace it.
        /// </summary>
        private static SyncStatus StatusForm = null;

        /// <summary>
        /// Set by CheckDatabaseVersion to the greatest Version in Versions, 1.44 with the current
        /// list.
        /// </summary>
        public static double LatestVersionInProgram;

        /// <summary>
        /// Gives the column that each table is cut off on for date-based purges. PurgeData appends
        /// "column &lt;= cutoff", so DataLoggerMessage rows go by Received and
        /// TransmitterPeriodicState rows by Period.
        /// </summary>
        public static Dictionary<LogTable, string> LogTables = new Dictionary<LogTable, string>
        {
            {LogTable.CheckinState, "Created"},
            {LogTable.DataLoggerMessage, "Received"},
            {LogTable.TransmitterPeriodicState, "Period"},
            {LogTable.AppointmentEventLog, "Created"},
            {LogTable.AppointmentEvent, "Created"}
        };
        #endregion Variables

        #region Properties

        /// <summary>
        /// Holds the row most recently read or inserted: the newest row after the initial read,
        /// then each row that InsertDatabaseInfo adds. Content entries are recorded after all
        /// schema entries, so after an upgrade from 1.40 it ends on 1.43 rather than 1.44.
        /// </summary>
        public static DatabaseInfo DatabaseInfo { get; private set; }

        /// <summary>
        /// The getter and setter wrap only the read or swap of the reference in ReadLock and
        /// WriteLock on _lock. Queries and SubmitChanges on the context itself run outside the
        /// lock.
        /// </summary>
        public static DataEntities.TapWatchDataContext DataContext
        {
            get
            {
                using (new ReadLock(_lock))
                {
                    return _dataContext;
                }
            }
            set
            {
                using (new WriteLock(_lock))
                {
                    _dataContext = value;
                }
            }
        }

        #endregion Properties

        #region Update Logic

        /// <summary>
        /// Runs the whole upgrade and returns Success or OlderProgramVersion. Step failures stay in
        /// each entry's Result and never change the returned code. Exceptions from pre-actions and
        /// post-actions are not caught here, so they reach the caller.
        /// </summary>
        public static ResultDetail CheckDatabaseVersion(DataEntities.TapWatchDataContext dataContext, SyncStatus syncStatus, SqlCeMaintenance sqlCeMaintenance)
        {
            ResultDetail result = new ResultDetail();
            // Set up for tracing the upgrade steps...
            Setup(dataContext, syncStatus);
            // A database older than 1.00 has no DatabaseInfo table, so WriteInitialVersion or the
            // query below throws. The catch turns that into a null DatabaseInfo and version 0,
            // which makes every entry run.
            try
            {
                // Create initial version is one is not found...(1.00 or version corresponding to latest)
                WriteInitialVersion(dataContext);
                // The database orders Version as a string, which gives the newest row only while
                // all versions share the 1.NN form.
                DatabaseInfo = DataContext.DatabaseInfos.OrderByDescending(d => d.Version).FirstOrDefault();
            }
            catch (Exception)
            {
                DatabaseInfo = null;
            }
            // For example, a stored 1.38 gives version 1.38, so every entry from 1.39 up runs, of
            // either change type.
            var version = DatabaseInfo == null ? 0 : double.Parse(DatabaseInfo.Version);
            LatestVersionInProgram = 1.0;
            // Takes the greatest Version string in the list and parses it into
            // LatestVersionInProgram.
            double.TryParse(
                Versions
                    .OrderByDescending(v => v.Version)
                    .Select(v => v.Version)
                    .FirstOrDefault(),
                out LatestVersionInProgram);
            // Inform system that version in program is not as new as the one in the user's database.
            if (version > LatestVersionInProgram)
            {
                // Inform user that you didn't do this.
                result.ResultCode = ResultCode.OlderProgramVersion;
                // Returns before any step, compaction or BaseDataInitializer runs, so a database
                // newer than this program is left untouched.
                return result;
            }
            // Compaction or repair is considered only when at least one entry is pending, and it
            // runs before any change is made.
            if (version < LatestVersionInProgram)
            {
                // Maint database BEFORE we upgrade it.
                if (sqlCeMaintenance != null)
                {
                    RunDatabaseCompact(sqlCeMaintenance, dataContext);
                }
            }
            // Sorted by ChangeType first, so all schema entries in version order come before all
            // content entries. All four passes below walk this same order.
            List<Details> updateDetails =
                Versions
                    .OrderBy(v => v.ChangeType)
                    .ThenBy(v => v.Version)
                    .ToList();
            // Init result for retrieval.
            foreach (Details databaseVersion in updateDetails) {
                // Versions is static, so Result values left by an earlier call in the same process
                // are reset here for every entry before any pass reads them.
                databaseVersion.Result.ResultCode = ResultCode.Success;
                // Every pass uses the same test: an entry runs only if its version is above the
                // stored one, so an entry equal to the database version is skipped.
                if (databaseVersion.PreAction == null || version >= double.Parse(databaseVersion.Version)) {
                    continue;
                }
                StatusFormText("Processing pre-action for Version " + databaseVersion.Version);
                databaseVersion.PreAction(databaseVersion, null);
                // Each handler's changes are saved as soon as it returns, before the next handler
                // runs.
                DataContext.SubmitChanges();
            }
            foreach (Details databaseVersion in updateDetails)
            {
                if (version >= double.Parse(databaseVersion.Version))
                {
                    continue;
                }
                // Skip processing if any scripts failed.
                if (databaseVersion.Result.ResultCode == ResultCode.Failure)
                {
                    // Skip rest of the scripts.
                    continue;
                }
                // Tell user that he's doing it
                StatusFormText("Processing Version " + databaseVersion.Version);
                StatusFormText(databaseVersion.Comment);
                // Update Scripts...
                ExecuteScripts(databaseVersion);

                // Quit if error and this DB version is set to Stop On Error.
                if (databaseVersion.Result.ResultCode == ResultCode.Failure)
                    if (databaseVersion.StopAllOnError && databaseVersion.Result.ResultCode != ResultCode.Success)
                    {
                        // This leaves only the scripts pass. The failing version gets no
                        // DatabaseInfo row and later versions are not recorded in this pass, but
                        // the action and post-action passes below still run for every pending
                        // entry.
                        break;
                    }
                // Etch it into the database
                databaseVersion.Result = InsertDatabaseInfo(databaseVersion);
                DataContext.SubmitChanges();
            }
            foreach (Details databaseVersion in updateDetails)
            {
                if (databaseVersion.Action == null || version >= double.Parse(databaseVersion.Version))
                {
                    continue;
                }
                // Process content update if error occured while processing scripts and user does not want to do action.
                if (databaseVersion.DoNotProcessActionOnError && databaseVersion.Result.ResultCode != ResultCode.Success)
                {
                    continue;
                }
                StatusFormText("Processing action for Version " + databaseVersion.Version);
                // The returned ResultDetail is not stored, so a failing action leaves its entry's
                // Result as the scripts pass set it.
                databaseVersion.Action(databaseVersion);
                DataContext.SubmitChanges();
            }
            foreach (Details databaseVersion in updateDetails) {
                if (databaseVersion.PostAction == null || version >= double.Parse(databaseVersion.Version)) {
                    continue;
                }
                StatusFormText("Processing post-action for Version " + databaseVersion.Version);
                // Post-actions run only after every pending action. For example, 1.42's handler
                // runs after 1.43's meter-model action.
                databaseVersion.PostAction(databaseVersion, null);
                DataContext.SubmitChanges();
            }
            // Initialize our circulatory constant
            new Initializers.BaseDataInitializer(DataContext).Initialize();
            // The base data initializer above runs on every call that was not stopped by
            // OlderProgramVersion, even when nothing was pending. This saves what it added.
            DataContext.SubmitChanges();

             return result;
        }

        /// <summary>
        /// Returns at once unless the maintenance object reports the database as maintainable.
        /// Maintenance then runs only if RunDbCompactAuto or RunDbRepairAuto is on, and both flags
        /// are passed, so either one can run alone.
        /// </summary>
        private static void RunDatabaseCompact(SqlCeMaintenance sqlCeMaintenance, DataEntities.TapWatchDataContext dataContext)
        {
            if (!sqlCeMaintenance.IsMaintanable)
                return;

            var updateDatabaseCompactStatus = new UpdateDatabaseCompactStatus(sqlCeMaintenance);

            if (Properties.Settings.Default.RunDbCompactAuto || Properties.Settings.Default.RunDbRepairAuto)
            {
                // The duration warning is sent before the maintenance call starts, because that
                // call does not return until maintenance ends.
                sqlCeMaintenance.SendStatusMsgLine(Properties.Resources.DbMaintDurationWarning);
                sqlCeMaintenance.MaintDbAndRestore(
                Properties.Settings.Default.RunDbCompactAuto,
                    Properties.Settings.Default.RunDbRepairAuto,
                    dataContext);
            }
        }

        /// <summary>
        /// Runs the scripts in list order. Each script overwrites Result, so after the loop it
        /// holds only the outcome of the last script or action that ran. For example, a failing
        /// first statement followed by a succeeding second leaves Success.
        /// </summary>
        private static void ExecuteScripts(Details databaseVersion)
        {
            foreach (Script script in databaseVersion.Scripts)
            {
                // If file specified, excute it, then check result.
                if (!string.IsNullOrEmpty(script.Text))
                {
                    databaseVersion.Result = ExecuteCommand(databaseVersion, script);
                    // Quit if error and script wants this done.
                    if (script.StopAllOnError && databaseVersion.Result.ResultCode != ResultCode.Success)
                    {
                        // Stops only the remaining scripts of this version. CheckDatabaseVersion
                        // then checks the version's own StopAllOnError to decide whether to stop
                        // the pass.
                        break;
                    }
                }
                // Process content update if error occured while processing command text, and user does not want to perform action in this case.
                if (script.DoNotProcessActionOnError || script.Action == null)
                {
                    // A script with empty Text still reaches this point, so such a script can
                    // carry only an Action.
                    continue;
                }
                databaseVersion.Result = script.Action(databaseVersion);
                // Quit if error and script wants this done.
                if (script.StopAllOnError && databaseVersion.Result.ResultCode != ResultCode.Success)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Adds the version row and saves it at once. It returns Updated on success and Failure on
        /// any exception.
        /// </summary>
        private static ResultDetail InsertDatabaseInfo(Details databaseVersion)
        {
            ResultDetail result = new ResultDetail();
            try
            {
                // The static DatabaseInfo is pointed at the new row before the save, so it
                // references that row even when the save then fails. Script stores CompleteScript,
                // the statements that succeeded.
                DatabaseInfo = new DatabaseInfo
                {
                    ID = databaseVersion.ID,
                    Modified = DateTime.UtcNow,
                    Version = databaseVersion.Version,
                    Script = databaseVersion.CompleteScript,
                    Comments = databaseVersion.Comment
                };
                DataContext.DatabaseInfos.InsertOnSubmit(DatabaseInfo);
                DataContext.SubmitChanges();
            }
            catch (Exception)
            {
                result.ResultCode = ResultCode.Failure;
                return result;
            }
            result.ResultCode = ResultCode.Updated;
            return result;
        }

        /// <summary>
        /// Stamps a database that has no version rows with the last entry of Versions. After that
        /// the comparison in CheckDatabaseVersion finds nothing pending: an empty DatabaseInfo
        /// table gets a 1.44 row, and no step runs.
        /// </summary>
        internal static void WriteInitialVersion(DataEntities.TapWatchDataContext dataContext)
        {
            // If it exists, do not write version again...
            if (dataContext.DatabaseInfos.Count() > 0 || Versions.Count < 1)
            {
                return;
            }
            // Save failures are swallowed here. CheckDatabaseVersion then reads whatever rows
            // exist, or none.
            try
            {
                // Relies on Versions ending with its highest version.
                Details databaseVersion = Versions[Versions.Count - 1];
                DatabaseInfo = new DatabaseInfo
                {
                    ID = databaseVersion.ID,
                    Modified = DateTime.UtcNow,
                    Version = databaseVersion.Version,
                    Comments = "Database created."

                };
                dataContext.DatabaseInfos.InsertOnSubmit(DatabaseInfo);
                dataContext.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Auto Purge Methods

        /// <summary>
        /// Purges each property that is due: not purged within the last lastPurgeCheckDays days (or
        /// never purged), with a retention above zero and PurgeDataAfterSync set. With
        /// lastPurgeCheckDays 7, a property last purged 10 days ago qualifies and one purged 3 days
        /// ago does not. Each purge stamps LogDataLastPurged, which keeps that property out until
        /// the window passes again.
        /// </summary>
        public static void PurgeDataAllProperties(DataEntities.TapWatchDataContext dataContext,
                                                  int lastPurgeCheckDays, IStatus status, ILog logger)
        {
            // Get date of last global purge.
            var globalLastPurgeDate = DateTime.UtcNow.AddDays(-lastPurgeCheckDays);
            string description = string.Format(Properties.Resources.DbMaintStartGlobalPurge, lastPurgeCheckDays);
            if (status != null)
                status.AddStatusMsgLine(description);
            
            Utility.TraceInformation(description);

            // Counts properties whose purge returned without an exception, whether or not any rows
            // were deleted.
            int successCount = 0;
            foreach (Property property in dataContext.Properties
                .Where(a => (a.LogDataLastPurged == null || a.LogDataLastPurged.Value < globalLastPurgeDate)
                 && a.LogDataRetentionDays > 0
                 && a.PurgeDataAfterSync == true))
            {
                try
                {
                    PurgeLogData(dataContext, property, PurgeType.LogDataRetentionDays, status, logger);
                    successCount++;
                }
                catch (System.Threading.ThreadAbortException ex)
                {
                    // A thread abort is passed on rather than logged, so the loop does not
                    // continue to the next property.
                    throw ex;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged and traced, and the loop moves on to the next
                    // property.
                    description = "Purge failed for property: " + property.Code + ". Exception: " + ex;
                    if (logger != null)
                        logger.Log(description);

                    Utility.TraceInformation(description);
                }
            }

            // Log properties that may not be purging.
            if (logger != null)
            {
                // Lists properties that are excluded by their retention days or their auto flag.
                // This list is produced only when a logger is given.
                foreach (Property a in dataContext.Properties.Where(a => (
                  a.LogDataRetentionDays == null || a.LogDataRetentionDays == 0 || a.PurgeDataAfterSync == false)))
                {
                    logger.Log("Property not set up to purge: " + a.Name + ". ID: " + a.Code
                               + ". Retention days: " + a.LogDataRetentionDays
                               + ". Auto: " + a.PurgeDataAfterSync);
                }
            }
            description = string.Format(Properties.Resources.DbMaintGlobalPurgeDone, successCount);

            if (status != null)
                status.AddStatusMsgLine(description);
            
            Utility.TraceInformation(description);
        }

        /// <summary>
        /// Overload without progress or log output.
        /// </summary>
        public static bool PurgeLogData(DataEntities.TapWatchDataContext dataContext, Property property,
                                        PurgeType purgeType)
        {
            return PurgeLogData(dataContext, property, purgeType, null, null);
        }

        /// <summary>
        /// Overload that uses the property's own retention days.
        /// </summary>
        public static bool PurgeLogData(DataEntities.TapWatchDataContext dataContext, Property property,
                                        IStatus status, ILog logger)
        {
            return PurgeLogData(dataContext, property, PurgeType.LogDataRetentionDays, status, logger);
        }

        /// <summary>
        /// Overload that purges for the whole property rather than for one device.
        /// </summary>
        public static bool PurgeLogData(DataEntities.TapWatchDataContext dataContext, Property property,
                                        PurgeType purgeType, IStatus status, ILog logger)
        {
            return PurgeLogData(dataContext, property, purgeType, null, status, logger);
        }
        ///<summary>Purge state tables.</summary>
        ///<remarks>Device can be transmitter, repeater, or null.</remarks>
        public static bool PurgeLogData(DataEntities.TapWatchDataContext dataContext, Property property, PurgeType purgeType, object device,
                                        IStatus status, ILog logger)
        {
            // Purges three tables for one property. A device narrows the CheckinState and
            // TransmitterPeriodicState deletes, but DataLoggerMessage is always purged for the
            // whole property, so PurgeType.All with a transmitter still clears all of that
            // property's DataLoggerMessage rows.
            string description = string.Format(Properties.Resources.DbMaintPurgingProperty, property.Code);
            if (status != null)
                status.AddStatusMsgLine(description);
            
            Utility.TraceInformation(description);
            bool purgedCheckin = PurgeData(dataContext, LogTable.CheckinState, property, purgeType, device, status, logger);
            bool purgedMessage = PurgeData(dataContext, LogTable.DataLoggerMessage, property, purgeType, null, status, logger);
            // No point in purging if only a repeater since these transmitter tables don't have repeater ids.
            bool purgedState = false;
            if (device == null || device is Transmitter)
                purgedState = PurgeData(dataContext, LogTable.TransmitterPeriodicState, property, purgeType, device, status, logger);

            // Update timestamp to be current.
            // The timestamp is set even when nothing was deleted. That pushes the site's next
            // automatic purge back by lastPurgeCheckDays.
            property.LogDataLastPurged = DateTime.UtcNow;
            dataContext.SubmitChanges();
            
            Utility.TraceInformation("UpdateDatabase.PurgeLogData() Completed purging log data.");
            // True if any table call reported true. A call reports true once its DELETE ran, even
            // if no rows matched.
            return purgedCheckin || purgedMessage || purgedState;
        }

        /// <summary>
        /// Overload for the whole property, without progress or log output.
        /// </summary>
        public static bool PurgeData(DataEntities.TapWatchDataContext dataContext, LogTable logTable, Property property,
                                     PurgeType purgeType)
        {
            return PurgeData(dataContext, logTable, property, purgeType, null, null, null);
        }

        /// <summary>
        /// Overload for the whole property, with optional status and logger.
        /// </summary>
        public static bool PurgeData(DataEntities.TapWatchDataContext dataContext, LogTable logTable, Property property,
                                     PurgeType purgeType, IStatus status, ILog logger)
        {
            return PurgeData(dataContext, logTable, property, purgeType, null, status, logger);
        }

        /// <summary>
        /// Deletes rows of one log table for the property. It returns true when a DELETE was run
        /// and false when nothing was attempted. {0} and {1} are parameters that
        /// DataContext.ExecuteCommand fills from the trailing arguments. The table and column names
        /// are concatenated in from LogTable and LogTables.
        /// </summary>
        public static bool PurgeData(DataEntities.TapWatchDataContext dataContext, LogTable logTable, Property property,
                                     PurgeType purgeType, object device, IStatus status, ILog logger)
        {
            string description = string.Format(Properties.Resources.DbMaintPurgingTable, logTable, property.Code);
            if (status != null)
                status.AddStatusMsgLine(description);
            // Nothing is deleted for a null context or an empty property ID, although the status
            // line above has already been sent.
            if (dataContext == null || property == null || property.ID.IsEmpty())
                return false;
            string command = @"DELETE FROM " + logTable + " WHERE PropertyID = {0}";
            int rowsAffected = 0;
            // All ignores dates, and the other purge types ignore the device.
            if (purgeType == PurgeType.All)
            {
                // Test to see if we are purging only for a specific device or all devices.
                if (device != null)
                {
                    // Make sure we stay local to the objects we are looking to clean...
                    Guid deviceId = Guid.Empty;
                    string serialNumber = string.Empty;
                    // A device is only one of these types, so at most one device filter is
                    // appended to the command.
                    if (device is Transmitter)
                    {
                        deviceId = ((Transmitter)device).ID;
                        serialNumber = ((Transmitter)device).SerialNumber;
                        command += " AND TransmitterID = {1}";
                    }
                    if (device is Repeater)
                    {
                        deviceId = ((Repeater)device).ID;
                        serialNumber = ((Repeater)device).SerialNumber;
                        command += " AND RepeaterID = {1}";
                    }
                    // A device of any other type, or one with an empty ID, ends here: true is
                    // returned and no DELETE is run.
                    if (deviceId.IsEmpty()) return true;

                    // The serial number is used only in the log and trace messages.
                    description = "Purging data in " + logTable + " for device " + serialNumber + " in " + property.Code;
                    if (logger != null)
                        logger.Log(description);

                    Utility.TraceInformation(description);
                    rowsAffected = dataContext.ExecuteCommand(command, property.ID, deviceId);

                    description = "Purging " + logTable + " for device " + serialNumber + " in " + property.Code + " complete.";
                    if (logger != null)
                        logger.Log(description);

                    Utility.TraceInformation(description);
                }
                else
                {
                    description = "Purging all data in " + logTable + " for " + property.Code;
                    if (logger != null)
                        logger.Log(description);

                    Utility.TraceInformation(description);
                    // Without a device this deletes every row for the property in this table.
                    rowsAffected = dataContext.ExecuteCommand(command, property.ID);

                    description = "Purging " + logTable + " for " + property.Code + " complete.";
                    if (logger != null)
                        logger.Log(description);

                    Utility.TraceInformation(description);
                }
                // Returns true whatever number of rows was deleted.
                return true;
            }
            // From here on, the cutoff column comes from LogTables. For CheckinState the command
            // becomes "DELETE FROM CheckinState WHERE PropertyID = {0} AND Created <= {1}".
            command += " AND " + LogTables[logTable] + " <= {1}";
            if (purgeType == PurgeType.LogDataRetentionDays)
            {
                // Unset or zero retention means no purge for this type, and it is reported as
                // false.
                if (property.LogDataRetentionDays.IsNullOrZero())
                    return false;

                description = "Purging data older than " + property.LogDataRetentionDays + " days in " + logTable + " for " + property.Code;
                if (logger != null)
                    logger.Log(description);

                Utility.TraceInformation(description);
                // The cutoff is the current UTC time minus the retention days. With 30 days, rows
                // stamped at or before the same moment 30 days earlier are deleted.
                rowsAffected = dataContext.ExecuteCommand(command,
                    property.ID, DateTime.UtcNow.Subtract(new TimeSpan(property.LogDataRetentionDays.HasValue ? property.LogDataRetentionDays.Value : (int)Properties.Settings.Default.LogDataRetentionPeriod.TotalDays, 0, 0, 0)));

                description = "Purging " + logTable + " for " + property.Code + " complete.";
                if (logger != null)
                    logger.Log(description);

                Utility.TraceInformation(description);
                return true;
            }
            if (purgeType == PurgeType.DefaultPeriod)
            {
                description = "Purging data older than " + Properties.Settings.Default.LogDataRetentionPeriod.TotalDays + " days in " + logTable + " for " + property.Code;
                if (logger != null)
                    logger.Log(description);
                Utility.TraceInformation(description);

                // Get the current date then subtract our constant time period.
                rowsAffected = dataContext.ExecuteCommand(command,
                    property.ID, DateTime.UtcNow.Subtract(Properties.Settings.Default.LogDataRetentionPeriod));

                description = "Purging " + logTable + " for " + property.Code + " complete.";
                if (logger != null)
                    logger.Log(description);

                Utility.TraceInformation(description);
                return true;
            }
            // Reached only by a PurgeType value outside the three declared members.
            return false;
        }

        /// <summary>
        /// Deletes rows across the whole table whose End is before now minus purgeDays, with no
        /// property filter. Zero deletes every row ending before now, and negative values are
        /// rejected with a trace. Failures are traced, not thrown.
        /// </summary>
        public static void PurgeLogByDays(DataEntities.TapWatchDataContext dataContext, LogTable logTable, int purgeDays)
        {
            string command = "";
            try
            {
                if (purgeDays < 0)
                {
                    Utility.TraceInformation("UpdateDatabase.PurgeLogByDays() Failed with negative purge days: " +
                                             purgeDays);
                    return;
                }

                // For example, purgeDays 90 keeps rows whose End falls within the last 90 days.
                // End is bracketed in the command because END is a reserved word in SQL.
                DateTime purgeDt = DateTime.UtcNow.AddDays(-purgeDays);

                // build command
                command = "DELETE FROM " + logTable + " WHERE [End] < {0}";

                // execute command
                Utility.TraceInformation("UpdateDatabase.PurgeLogByDays() Excuting SQL: " + command);

                var rowsAffected = dataContext.ExecuteCommand(command, purgeDt);
                Utility.TraceInformation("UpdateDatabase.PurgeLogByDays() Deleted number of rows: " + rowsAffected);

            }
            catch (Exception ex)
            {
                Utility.TraceInformation("UpdateDatabase.PurgeLogByDays() Failed with purge days: " + purgeDays + ".  SQL:" + command + ".  Exception: " +ex);
            }
        }
        #endregion Auto Purge Stuff

        #region Setup

        /// <summary>
        /// Runs one script's text on the shared context. On success the text and a semicolon are
        /// appended to CompleteScript. On failure the exception is rethrown if ThrowException is
        /// set, otherwise Failure is returned, and in either case the text is not appended. Empty
        /// text or a null DataContext returns Success without running anything.
        /// </summary>
        private static ResultDetail ExecuteCommand(Details databaseVersion, Script script)
        {
            var resultDetail = new ResultDetail();
            try
            {
                if (!string.IsNullOrEmpty(script.Text) && DataContext != null)
                {
                    // Protect against burn when somebody hasn't specified a command but a resource file.
                    DataContext.ExecuteCommand(script.Text);
                    if (databaseVersion != null)
                        databaseVersion.CompleteScript = databaseVersion.CompleteScript + script.Text + ";";
                }
            }
            catch (Exception ex)
            {
                if (script.ThrowException)
                    throw ex;
                resultDetail.ResultCode = ResultCode.Failure;
                return resultDetail;
            }
            return resultDetail;
        }

        public static void StatusFormText(string message)
        {
            // Single-argument form, which always ends the message with a newline.
            StatusFormText(message, true);
        }
        /// <summary>
        /// Every message is traced. When a status sink is set, it also receives the message, with a
        /// newline appended if newline is true. Passing false lets progress dots build up on one
        /// line.
        /// </summary>
        public static void StatusFormText(string message, bool newline)
        {
            Utility.TraceInformation(message, newline);
            if (StatusForm != null)
                StatusForm.Invoke(
                    new SyncStatusChangedEventArgs(message + (newline ? Environment.NewLine : string.Empty)));
        }

        /// <summary>
        /// Must run before any step method, because those methods read DataContext and StatusForm
        /// instead of taking parameters. CheckDatabaseVersion calls it first.
        /// </summary>
        public static void Setup(DataEntities.TapWatchDataContext dataContext, SyncStatus syncStatus)
        {
            DataContext = dataContext;
            StatusForm = syncStatus;
        }
        #endregion Setup

        #region Update Content
        /// <summary>
        /// Refills MeterModel through its initializer. It is the action of both 1.38 and 1.43, so
        /// on a database older than 1.38 it runs twice in one upgrade.
        /// </summary>
        private static ResultDetail PopulateMeterTables(Details databaseVersion)
        {
            var resultDetail = new ResultDetail();
            try
            {
                StatusFormText("Populating MeterModel");
                new Zenvatec.TapWatch.Databases.Initializers.MeterModelInitializer(DataContext).Initialize(true);
            }
            catch (Exception)
            {
                resultDetail.ResultCode = ResultCode.Failure;
                return resultDetail;
            }
            return resultDetail;
        }
        /// <summary>
        /// Populate certain tables with known content.
        /// </summary>
        /// <returns>Details object with an error value.</returns>
        public static ResultDetail PopulateLookupTables()
        {
            // Public entry that needs no Details. The other overload does not read its argument.
            return PopulateLookupTables(null);
        }
        /// <summary>
        /// Reinitializes NetworkModel, MeterModel, TransmitterModel and UtilityType in that order,
        /// then reloads their cached lists. The first failure stops the remaining tables and
        /// returns Failure. It is used by 1.01 and by the 1.42 post-action.
        /// </summary>
        public static ResultDetail PopulateLookupTables(Details databaseInfo)
        {
            var resultDetail = new ResultDetail();
            try
            {
                StatusFormText("Populating NetworkModel...");
                new Zenvatec.TapWatch.Databases.Initializers.NetworkModelInitializer(DataContext).Initialize(true);
                #region Repopulate MeterModel Table
                StatusFormText("Populating MeterModel");
                new Zenvatec.TapWatch.Databases.Initializers.MeterModelInitializer(DataContext).Initialize(true);
                #endregion Repopulate MeterModel Table
                #region Repopulate TransmitterModel Table
                StatusFormText("Populating TransmitterModel");
                new Zenvatec.TapWatch.Databases.Initializers.TransmitterModelInitializer(DataContext).Initialize(true);
                #endregion Repopulate TransmitterModel Table
                #region Repopulate UtilityType Table
                StatusFormText("Populating UtilityType");
                new Zenvatec.TapWatch.Databases.Initializers.UtilityTypeInitializer(DataContext).Initialize(true);
                #endregion Repopulate UtilityType Table

                // The cached lists are refreshed only after all four tables have been filled.
                LoadLookupTables(DataContext);
            }
            catch (Exception)
            {
                resultDetail.ResultCode = ResultCode.Failure;
                return resultDetail;
            }
            return resultDetail;
        }
        /// <summary>
        /// Populate CheckinState with property ID.
        /// </summary>
        private static ResultDetail UpdateCheckinStateTable(Details databaseversion)
        {
            // Fills PropertyID on check-ins that lack one, from the transmitter, else from the
            // repeater, else it stays null. One dot is shown per row, and there is a single save
            // at the end.
            var resultDetail = new ResultDetail();
            try
            {
                StatusFormText("Updating CheckinStates");
                foreach (CheckinState c in DataContext.CheckinStates.Where(ci => ci.PropertyID == null))
                {
                    StatusFormText(". ");
                    c.PropertyID = c.Transmitter != null
                        ? c.Transmitter.PropertyID
                        : (c.Repeater != null ? c.Repeater.PropertyID : null);
                }
                StatusFormText(Environment.NewLine + "Committing changes, please wait...");
                DataContext.SubmitChanges();
                StatusFormText(Environment.NewLine + "Updating CheckinStates complete");
            }
            catch (Exception)
            {
                resultDetail.ResultCode = ResultCode.Failure;
                return resultDetail;
            }
            return resultDetail;
        }

        /// <summary>
        /// Called after the lookup tables are written, so the cached lists that drop-downs read
        /// reflect the new rows.
        /// </summary>
        public static void LoadLookupTables(DataEntities.TapWatchDataContext dataContext) {
            // Update lists so that drop downs can get to the values...
            NetworkModel.LoadList(dataContext);
            MeterModel.LoadList(dataContext);
            TransmitterModel.LoadList(dataContext);
            UtilityType.LoadList(dataContext);
        }

        private static ResultDetail UpdateTransmitterPeriodicStateTable(Update.Details databaseversion)
        {
            // Sets each read reached through a property to that property's ID and saves once per
            // property. An exception keeps the properties already saved and returns Failure.
            var resultDetail = new ResultDetail();
            // Update transmitter states table to have Property ID rather than pite through states looking for device property.
            try
            {
                StatusFormText("Updating TransmitterPeriodicStates (Reads)", false);
                foreach (Property property in DataContext.Properties)
                {
                    StatusFormText(Environment.NewLine + "Updating Property " + property.Code);
                    int total = 0;
                    int styleCount = 0;
                    foreach (
                        TransmitterPeriodicState transmitterReads in property.TransmitterReads)
                    {
                        // One dot per 100 reads, and every 60th dot ends the line, so 6000 reads
                        // give one full row of 60 dots.
                        if (++total%100 == 0)
                            StatusFormText(". ", (++styleCount%60 == 0));
                        transmitterReads.PropertyID = property.ID;
                    }
                    StatusFormText(Environment.NewLine + "Committing changes for " + property.Code +
                                   ", please wait...", false);
                    // The save is waited on until it ends, and any error is caught here.
                    DataContext.SubmitChanges();
                }
                StatusFormText(Environment.NewLine + "Updating TransmitterPeriodicStates (Reads) complete");
            }
            catch (Exception)
            {
                resultDetail.ResultCode = ResultCode.Failure;
                return resultDetail;
            }
            return resultDetail;
        }
        private static ResultDetail UpdateUnitMeterTables(Update.Details databaseversion)
        {
            // Copies the property ID down to the units and meters under the property's buildings.
            // Units and meters share one counter for the progress dots, saving once per property.
            var resultDetail = new ResultDetail();
            try
            {
                StatusFormText("Updating Unit and Meter tables", false);
                foreach (Property property in DataContext.Properties)
                {
                    StatusFormText(Environment.NewLine + "Updating Property " + property.Code);
                    int total = 0;
                    int styleCount = 0;
                    // Only buildings whose own PropertyID matches the property are walked.
                    foreach (Building building in property.Buildings.Where(b => b.PropertyID == property.ID))
                    {
                        foreach (Unit unit in building.Units)
                        {
                            if (++total % 100 == 0)
                                StatusFormText(". ", (++styleCount % 60 == 0));
                            unit.PropertyID = property.ID;
                            foreach (Meter meter in unit.Meters)
                            {
                                if (++total % 100 == 0)
                                    StatusFormText(". ", (++styleCount % 60 == 0));
                                meter.PropertyID = property.ID;
                            }
                        }
                    }
                    StatusFormText(Environment.NewLine + "Committing changes for " + property.Code +
                                   ", please wait...", false);
                    DataContext.SubmitChanges();
                }
                StatusFormText(Environment.NewLine + "Updating Unit and Meter tables complete");
            }
            catch (Exception)
            {
                resultDetail.ResultCode = ResultCode.Failure;
                return resultDetail;
            }
            return resultDetail;
        }

        /// <summary>
        /// Post-action of both 1.22 and 1.26. It makes sure NetworkModel rows exist and saves them
        /// before LoadList reads the table. Each repeater without a network model then gets the one
        /// at Repeater.DefaultNetworkModelIndex, so a second run changes only repeaters that are
        /// still empty.
        /// </summary>
        private static void UpdateRepeaterTable(object sender, EventArgs e)
        {
            new Zenvatec.TapWatch.Databases.Initializers.NetworkModelInitializer(DataContext).Initialize();
            DataContext.SubmitChanges();
            NetworkModel.LoadList(DataContext);
            foreach (Repeater repeater in DataContext.Repeaters)
            {
                if (repeater.NetworkModelID.IsNullOrEmpty())
                    repeater.NetworkModelID = NetworkModel.GetId(Repeater.DefaultNetworkModelIndex);
            }
            DataContext.SubmitChanges();
        }

        #region Unit Cleanup
        /// <summary>Clean up any units with the same name in the same building for property specified.</summary>
        /// <remarks>Going to use on all properties to try to consolidate.</remarks>
        public static ResultDetail CleanupUnitTable(Details databaseversion, TapWatchDataContext dataContext, Property property, SyncStatus syncStatus)
        {
            // This also replaces the shared StatusForm with syncStatus, which stays in effect for
            // later StatusFormText calls.
            StatusForm = syncStatus;
            var resultDetail = new ResultDetail();

            try
            {
                StatusFormText("Processing property " + property.Name + " (" + property.Code + ")");
                foreach (Building building in property.Buildings)
                {
                    StatusFormText("Processing building " + building.Name);
                    // Groups the building's units by trimmed name, so "A1" and "A1 " count as the
                    // same unit, while case still matters. The first ID in each list is the unit
                    // that is kept.
                    Dictionary<string, List<Guid>> unitMap = new Dictionary<string, List<Guid>>();
                    foreach (Unit unit in building.Units)
                    {
                        var unitKey = unit.Name.Trim();
                        if (!unitMap.ContainsKey(unitKey))
                            unitMap.Add(unitKey, new List<Guid>());
                        unitMap[unitKey].Add(unit.ID);
                    }
                    int cleanCount = 0;
                    bool submitChanges = false;
                    foreach (var unitDuplicates in unitMap)
                    {
                        if (unitDuplicates.Value.Count <= 1) continue;
                        Guid firstId = Guid.Empty;
                        foreach (var id in unitDuplicates.Value)
                        {
                            // Guid.Empty marks that no unit to keep has been chosen yet for this
                            // name.
                            if (firstId == Guid.Empty)
                            {
                                firstId = id;
                                continue;
                            }
                            StatusFormText(++cleanCount + ": Fixing " + unitDuplicates.Key + " unit count=" + unitDuplicates.Value.Count);
                            // Each meter of the duplicate is moved to the kept unit and stamped as
                            // modified.
                            foreach (Meter meter in dataContext.Meters.Where(m => m.UnitID == id))
                            {
                                meter.UnitID = firstId;
                                meter.Modified = DateTime.UtcNow;
                                submitChanges = true;
                                resultDetail.IsDataModified = true;
                            }
                            // submitChanges applies to the whole building. Before any meter has
                            // moved in this building, a duplicate with no meters is skipped and
                            // not deleted. After that, later duplicates are deleted even if they
                            // had no meters.
                            if (!submitChanges) continue;
                            // The delete query counts meters as stored in the database, so the
                            // meters moved in this pass are saved first.
                            dataContext.SubmitChanges();
                            var deleteUnits = dataContext.Units.Where(u => u.ID == id && u.Meters.Count == 0);
                            // The count check queues a delete only when the duplicate exists and
                            // holds no meters.
                            if (deleteUnits.Count() > 0)
                                dataContext.Units.DeleteAllOnSubmit(deleteUnits);
                        }
                    }
                    if (submitChanges)
                    {
                        StatusFormText("Committing changes...", false);
                        // Deletions are saved once per building, so a failure in a later building
                        // keeps the earlier buildings' changes.
                        dataContext.SubmitChanges();
                    }
                    StatusFormText("Complete.");
                }
            }
            catch (Exception)
            {
                resultDetail.ResultCode = ResultCode.Failure;
                return resultDetail;
            }
            return resultDetail;
        }
        private static ResultDetail CleanupUnitTable(Details databaseversion)
        {
            // Starts as Failure and is replaced by each property's result, so it returns the last
            // property's outcome, and Failure when there are no properties.
            var resultDetail = new ResultDetail {ResultCode = ResultCode.Failure};
            try
            {
                StatusFormText(databaseversion.Comment + " begin", true);
                foreach (Property property in DataContext.Properties)
                    resultDetail = CleanupUnitTable(databaseversion, DataContext, property, StatusForm);
            }
            catch (Exception)
            {
                resultDetail.ResultCode = ResultCode.Failure;
                return resultDetail;
            }
            return resultDetail;
        }
        #endregion Unit Cleanup

        private static ResultDetail UpdateModifiedColumn(Update.Details databaseversion)
        {
            // For properties that have been published, fills every null Modified on buildings,
            // units, meters, the meters' transmitters, repeaters and service notes with the
            // property's LastPublished. Values already set are left alone, and changes are saved
            // once per property.
            var resultDetail = new ResultDetail();
            // Update the Modified date for devices updated.
            try
            {
                StatusFormText(databaseversion.Comment + " begin", false);
                foreach (Property property in DataContext.Properties)
                {
                    // We are only updating devices that have been updated.  The may be devices with null values, but we'll ignore those.
                    if (property.LastPublished == null)
                        continue;
                    StatusFormText(Environment.NewLine + "Updating Property " + property.Code);
                    int total = 0;
                    int styleCount = 0;
                    foreach (Building building in property.Buildings.Where(b => b.PropertyID == property.ID))
                    {
                        if (building.Modified == null)
                        {
                            building.Modified = property.LastPublished;
                            resultDetail.IsDataModified = true;
                        }
                        foreach (Unit unit in building.Units)
                        {
                            if (++total % 100 == 0) StatusFormText(". ", (++styleCount % 60 == 0));
                            if (unit.Modified == null)
                            {
                                unit.Modified = property.LastPublished;
                                resultDetail.IsDataModified = true;
                            }
                            foreach (Meter meter in unit.Meters)
                            {
                                if (++total % 100 == 0) StatusFormText(". ", (++styleCount % 60 == 0));
                                if (meter.Modified == null)
                                {
                                    meter.Modified = property.LastPublished;
                                    resultDetail.IsDataModified = true;
                                }
                                // A transmitter shared by several meters is set by the first meter
                                // and skipped after that, because its Modified is no longer null.
                                if (meter.Transmitter != null && meter.Transmitter.Modified == null)
                                {
                                    meter.Transmitter.Modified = property.LastPublished;
                                    resultDetail.IsDataModified = true;
                                }
                            }
                        }
                    }

                    // Repeaters and service notes are taken from the property directly, not
                    // through its buildings.
                    foreach (Repeater repeater in property.Repeaters)
                    {
                        if (repeater.Modified != null) continue;
                        repeater.Modified = property.LastPublished;
                        resultDetail.IsDataModified = true;
                    }
                    foreach (ServiceNote serviceNote in property.ServiceNotes)
                    {
                        if (serviceNote.Modified != null) continue;
                        serviceNote.Modified = property.LastPublished;
                        resultDetail.IsDataModified = true;
                    }

                    StatusFormText(Environment.NewLine + "Committing changes for " + property.Code + ", please wait...", false);
                    DataContext.SubmitChanges();
                }
                StatusFormText(Environment.NewLine + databaseversion.Comment + " complete");
            }
            catch (Exception)
            {
                resultDetail.ResultCode = ResultCode.Failure;
                return resultDetail;
            }
            return resultDetail;
        }
        #endregion Update Content

        #region Meter to Unit cleanup
        /// <summary>
        /// Gives every meter after the first in a unit a new unit with the same name and building,
        /// so each unit ends up with at most one meter. For example, unit 4B with three meters
        /// keeps its first meter and gets two new 4B units, one per remaining meter. Each property
        /// uses its own context on the same connection string. Any exception is shown on the status
        /// sink and rethrown out of the post-action pass.
        /// </summary>
        private static void UnitMeterCleanup(object sender, EventArgs e)
        {
            // Map meters with meter ids > 1 to new units with -Meter- extension.
            try {
                var newUnits = new Dictionary<Unit, Meter>();
                // Get properties in order before starting since we'll update it in loop.
                var propertyIds =
                    DataContext.Properties
                        .OrderBy(p => p.Code)
                        .Select(p => p.ID)
                        .ToList();
                foreach (var propertyId in propertyIds) {
                    var dbContext = new TapWatchDataContext(DataContext.Connection.ConnectionString);
                    // A property that no longer exists when its turn comes is skipped, after its
                    // connection is closed.
                    var propertyItem = dbContext.Properties.FirstOrDefault(p => p.ID == propertyId);
                    if (propertyItem == null) {
                        // Break the connection to the interconnected datacontext.
                        // This is vitally need so ef won't bring all fo the attachments onto itself.
                        dbContext.Connection.Close();
                        continue;
                    }
                    // Cleared for each property, so only this property's new units are inserted.
                    newUnits.Clear();
                    StatusFormText(string.Format("Processing Meters for {0}", propertyItem.Name));
                    // Units are taken in building-name, then unit-name order, so the progress
                    // output follows that order.
                    foreach (var unit in
                        propertyItem.Units
                            .Where(u => u.Meters.Count > 1)
                            .OrderBy(u => u.Building.Name)
                            .ThenBy(u => u.Name)) {
                        StatusFormText(Environment.NewLine +
                                       string.Format("Processing {0} Meters in Building {1}, Unit {2}",
                                                     unit.Meters.Count(), unit.Building.Name, unit.Name));
                        var count = 0;
                        // The meter that stays is the first one in unit.Meters enumeration order.
                        foreach (var meter in unit.Meters) {
                            if (count > 0) {
                                var newUnit = new Unit {
                                    Name = unit.Name,
                                    BuildingID = unit.BuildingID,
                                    PropertyID = propertyItem.ID
                                };
                                // Keyed by the new Unit instance, so each moved meter gets its own
                                // entry even though the names repeat.
                                newUnits.Add(newUnit, meter);
                            }
                            count++;
                        }
                    }
                    // Meters are pointed at their new units and the units are queued for insert.
                    // Unit, meter and property changes are then saved in one submit, and the
                    // property is stamped as modified only when units were added.
                    if (newUnits.Count > 0) {
                        foreach (var newUnit in newUnits)
                            newUnit.Value.UnitID = newUnit.Key.ID;
                        dbContext.Units.InsertAllOnSubmit(newUnits.Keys);
                        StatusFormText("Submitting changes to database, please wait...");
                        propertyItem.Modified = DateTime.UtcNow;
                        dbContext.SubmitChanges();
                    }
                    StatusFormText(string.Format("Finished {0}", propertyItem.Name) + Environment.NewLine +
                                   "=================");
                    // Break the connection to the interconnected datacontext.
                    // This is vitally need so ef won't bring all fo the attachments onto itself.
                    dbContext.Connection.Close();
                }
                StatusFormText("Finished!");
            }
            catch (Exception ex) {
                StatusFormText(ex.Message);
                throw ex;
            }
        }
        #endregion Meter to Unit cleanup

        #region 1435
        /// <summary>
        /// Post-action of 1.38. It copies non-empty Data into the new BigData column of every
        /// appointment, leaving BigData untouched when Data is null or empty, and saves once.
        /// </summary>
        private static void UpdateAppointment(object sender, EventArgs e) {
            foreach (var appointmentEvent in DataContext.Appointments) {
                if (appointmentEvent.Data != null && appointmentEvent.Data.Length > 0)
                    appointmentEvent.BigData = appointmentEvent.Data;
            }
            DataContext.SubmitChanges();
        }
        #endregion 1435
        #region 1443
        /// <summary>
        /// Post-action of 1.42. sender is the Details that CheckDatabaseVersion passes, so the
        /// lookup tables are refilled first. Each property without CheckinLatest then gets
        /// CheckinCount and TotalDeviceCheckinCount, and the first SystemSettings row gets
        /// SyncCheckins.
        /// </summary>
        private static void Version142PostAction(object sender, EventArgs e) {
            try {
                var databasetoversion = sender as Update.Details;
                if (databasetoversion != null)
                    Update.PopulateLookupTables(databasetoversion);
                // Spruce up property table to reveal data in report.
                var properties = DataContext.Properties;
                // Properties whose CheckinLatest is already set are not recounted.
                foreach (var propertyItem in properties.Where(p => p.CheckinLatest == null)) {
                    StatusFormText(string.Format("Processing Check-ins for {0} ({1})", propertyItem.Name, propertyItem.Code));
                    double sendCheckinCount = 0;
                    double totalDevices = 0;
                    var checkinStates = DataContext.CheckinStates.Where(ci => ci.PropertyID == propertyItem.ID);
                    var maxReceivedTime = Utility.DateTimeMin;
                    // With more than one check-in, the window ends at the newest Received.
                    // Otherwise it stays at Utility.DateTimeMin.
                    if (checkinStates.Count() > 1) // Show CheckinLatest
                        maxReceivedTime =
                            checkinStates
                                .Where(ci => ci.PropertyID == propertyItem.ID)
                                .Max(ci => ci.Received);
                    // The window starts that time minus SupervisionWindow hours, or 24 when it is
                    // unset. A newest check-in at 10:00 with 24 hours gives a start of 10:00 the
                    // day before.
                    var latestReceived = maxReceivedTime.Subtract(new TimeSpan(0, propertyItem.SupervisionWindow ?? 24, 0, 0));
                    foreach (CheckinState checkin in checkinStates) {
                        // Every check-in row counts toward the total, inside the window or not.
                        totalDevices++;
                        bool skipInactive = false;
                        // Only count checkins within the supervision window.
                        if (checkin.Received >= latestReceived) {
                            // Remove mux checkins.
                            if (checkin.TransmitterID == null && checkin.RepeaterID == null &&
                                (checkin.GatewayPort != null && 
                                 checkin.GatewayPort == MuxPorts[0] || 
                                 (checkin.GatewayPort < propertyItem.NumberOfGateways)))
                                skipInactive = checkin.IsInactive;
                            // A check-in with neither transmitter nor repeater, on port 14709 or
                            // on a port below NumberOfGateways, is left out of the count when
                            // IsInactive. Every other check-in inside the window is counted.
                            if (!skipInactive)
                                sendCheckinCount++;
                        }
                    }
                    // Properties without check-ins keep their previous counts.
                    if (totalDevices > 0) {
                        propertyItem.CheckinCount = Convert.ToInt32(sendCheckinCount);
                        propertyItem.TotalDeviceCheckinCount = Convert.ToInt32(totalDevices);
                        DataContext.SubmitChanges();
                    }
                }
                // Tell sync processor to generate properties report for 24 - calc above.
                var systemSettings = DataContext.SystemSettings.FirstOrDefault();
                if (systemSettings != null) {
                    systemSettings.SyncCheckins = true;
                    DataContext.SubmitChanges();
                }
            }
            catch (Exception ex) {
                // The message names DatabaseInfo.Version, the row inserted last. The exception is
                // not rethrown, so the upgrade carries on and nothing is written to Result.
                MessageBox.Show(string.Format(Properties.Resources.ErrorUpdatingDatabaseToVersionText,
                                              Update.DatabaseInfo.Version + Environment.NewLine + ex.Message));
            }
        }
        #endregion 1443
    }
}
