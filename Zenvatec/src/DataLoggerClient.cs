using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Npgsql;
using Zenvatec.DataLogger.EzIpClient;
using Zenvatec.Properties;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using DatabaseResources = Zenvatec.TapWatch.Databases.Properties.Resources;
using Exception = System.Exception;
using PgSettings = Zenvatec.TapWatch.LoggerWare.PgDatabase.Properties.Settings;
using Property = Zenvatec.TapWatch.Databases.DataEntities.Property;

namespace Zenvatec
{
    /// <summary>
    /// The link to a property's data logger, which is its LoggerWare database, and the sync of the
    /// property with it. Connect reaches the logger by one of the connection methods that
    /// RdlConnectionMethodCombo lists and points PgConnection at it; Synchronize publishes the
    /// property's changes and retrieves its site into the cache database; a cancel stops a sync
    /// at its next step or status message.
    /// </summary>
    public static partial class DataLoggerClient
    {
        /// <summary>The device-cloud service type under which a data logger offers its LoggerWare database.</summary>
        public const string LoggerWareServiceType = "LoggerWare";

        /// <summary>How long a relay may take to open its local port, in milliseconds.</summary>
        private const int RelayStartTimeout = 10000;

        private static volatile string cancelReason;

        public static event EventHandler<EventArgs> SyncStarted;
        public static event EventHandler<EventArgs> SyncEnded;
        public static event EventHandler<DataLoggerClientErrorEventArgs> ErrorOccurred;
        public static event EventHandler<DataLoggerClientErrorEventArgs> NonMatchingPropertiesSynced;

        public static bool IsSynchronizing { get; private set; }

        /// <summary>Set while a user, not the scheduler, works with the data logger.</summary>
        public static bool IsInteractiveMode { get; set; }

        public static bool IsConnectedRDL { get; private set; }

        public static Connection HowConnected { get; private set; }

        public static Connection HowPreviouslyConnected { get; private set; }

        /// <summary>The device cloud's device, service and relay of a TapWatch.com link.</summary>
        public static TapWatchCom TapWatchCom { get; private set; }

        public static bool IsCancelRequested
        {
            get { return cancelReason != null; }
        }

        public static void CancelSynchronization(string reason)
        {
            cancelReason = reason;
        }

        public static void ClearCancelSynchronization()
        {
            cancelReason = null;
        }

        public static void ClearIsSynchronizing()
        {
            IsSynchronizing = false;
        }

        /// <summary>
        /// Reaches the data logger by the method: Auto (TapWatch.com for a TapWatch.com site, else
        /// direct), direct (the LoggerWare server that the settings name), IP (the property's
        /// network address), TapWatch.com (a relay of the device cloud to the logger's device) or
        /// the name of a modem (a dial-up link to the logger's number). Throws when the logger
        /// cannot be reached.
        /// </summary>
        public static void Connect(string method, Property property)
        {
            Disconnect();
            if (method == DatabaseResources.AutoText)
                method = property != null && property.IsTapWatchComSite == true ? DatabaseResources.TapWatchComConnectionText : DatabaseResources.DirectConnectionText;

            Connection how;
            PgConnection.Port = PgSettings.Default.Port;
            PgConnection.Local = false;
            if (method == DatabaseResources.DirectConnectionText)
            {
                how = Connection.Direct;
                PgConnection.Local = Properties.Settings.Default.LoggerWareIsLocal;
                PgConnection.Server = PgSettings.Default.Server;
            }
            else if (method == DatabaseResources.IPConnectionText)
            {
                how = Connection.Direct;
                PgConnection.Server = property == null ? null : property.NetworkAddress;
                if (string.IsNullOrEmpty(PgConnection.Server)) throw new InvalidOperationException(Resources.RemoteConnectionFailedText);
            }
            else if (method == DatabaseResources.TapWatchComConnectionText)
            {
                how = Connection.TapWatchCom;
                ConnectRelay(property);
            }
            else
            {
                how = Connection.Modem;
                PgConnection.Server = DialupClient.Dial(property, method);
            }

            NpgsqlConnection connection = PgConnection.New(false, false);
            if (connection.State != ConnectionState.Open)
            {
                string error = PgConnection.LastError;
                Disconnect();
                throw new InvalidOperationException(Resources.ConnectionStatusConnecting + ": " + error);
            }
            HowConnected = how;
            IsConnectedRDL = true;
            ConnectionWatcher.RaiseConnected();
        }

        /// <summary>
        /// Opens a client relay of the device cloud to the LoggerWare service of the property's
        /// data logger and points PgConnection at the relay's local port.
        /// </summary>
        private static void ConnectRelay(Property property)
        {
            if (property == null || string.IsNullOrEmpty(property.DataLoggerSerialNumber))
                throw new InvalidOperationException(Resources.TWCOMDeviceNotFoundText);
            Device device = DeviceWebClient.GetDevice(property.DataLoggerModel, property.DataLoggerSerialNumber);
            Service service = DeviceWebClient.GetDeviceService(device, LoggerWareServiceType);
            ProxyClient relay = DeviceWebClient.RelayForClient(device, service);
            TapWatchCom = new TapWatchCom { Device = device, TapWatchService = service, ProxyClient = relay };
            // The relay names the local port of the service once it listens on it.
            ushort localPort;
            for (DateTime deadline = DateTime.Now.AddMilliseconds(RelayStartTimeout); !relay.LocalPorts.TryGetValue(service.Ports[0], out localPort) || localPort == 0; Thread.Sleep(50))
            {
                if (!relay.Active || DateTime.Now > deadline) throw new InvalidOperationException(Resources.ConnectionToRdlFailedText);
            }
            PgConnection.Server = DeviceWebClient.Settings.RelayLocalIp;
            PgConnection.Port = localPort;
        }

        /// <summary>Closes the link to the data logger, whatever it is.</summary>
        public static void Disconnect()
        {
            PgConnection.CloseAll();
            if (TapWatchCom != null && TapWatchCom.ProxyClient != null && TapWatchCom.ProxyClient.Active)
            {
                try { TapWatchCom.ProxyClient.Close(); }
                catch (InvalidOperationException) { }
            }
            TapWatchCom = null;
            if (HowConnected == Connection.Modem) DialupClient.DisconnectModem();
            bool wasConnected = IsConnectedRDL;
            IsConnectedRDL = false;
            if (HowConnected != Connection.None) HowPreviouslyConnected = HowConnected;
            HowConnected = Connection.None;
            if (wasConnected) ConnectionWatcher.RaiseDisconnected();
        }

        /// <summary>
        /// Syncs a property with the connected data logger: its changes since it was last
        /// published are published first (all of it when the logger holds no property yet), then
        /// the logger's site, check-ins and reads are retrieved into the cache database. With no
        /// property, the property that the logger holds is retrieved, and added to the cache
        /// database when it is new there. A logger that holds another property is reported
        /// through NonMatchingPropertiesSynced, and nothing is written.
        /// </summary>
        public static DataLoggerStatus Synchronize(TapWatchDataContext dataContext, Property property, int? periodsToSync, SyncStatus syncStatus)
        {
            DataLoggerStatus status = new DataLoggerStatus { RdlTime = DateTime.UtcNow };
            SyncStatus cancellableStatus = e =>
            {
                if (IsCancelRequested && e.Result == Result.Success) throw new SyncManuallyCancelledException();
                if (syncStatus != null) syncStatus(e);
            };
            List<string> failures = new List<string>();
            SyncStatus reportingStatus = e =>
            {
                if (e.Exception != null) failures.Add(e.Exception.Message);
                cancellableStatus(e);
            };

            IsSynchronizing = true;
            if (SyncStarted != null) SyncStarted(null, EventArgs.Empty);
            try
            {
                cancellableStatus(new SyncStatusChangedEventArgs(Resources.ConnectionStatusSynchronizing));
                List<TapWatchProperty> rdlProperties = PgTables.TapWatchProperties.Rows.ToList();
                TapWatchProperty rdlProperty;
                if (property == null)
                {
                    rdlProperty = rdlProperties.FirstOrDefault();
                    if (rdlProperty == null) throw new InvalidOperationException(Resources.SitesDoNotMatchMessage);
                    property = dataContext.Properties.FirstOrDefault(p => p.ID == rdlProperty.ID);
                    if (property == null)
                    {
                        property = new Property { ID = rdlProperty.ID, Name = rdlProperty.Name, Code = rdlProperty.Code };
                        dataContext.Properties.InsertOnSubmit(property);
                        dataContext.SubmitChanges();
                    }
                }
                else
                {
                    rdlProperty = rdlProperties.FirstOrDefault(p => p.ID == property.ID);
                    if (rdlProperty == null && rdlProperties.Count > 0)
                    {
                        status.Message = Resources.NonMatchingPropertyText;
                        if (NonMatchingPropertiesSynced != null) NonMatchingPropertiesSynced(null, new DataLoggerClientErrorEventArgs(status.Message, null));
                        return status;
                    }
                    if (rdlProperty == null || property.LastPublished == null || property.Modified > property.LastPublished)
                    {
                        if (!Property.SynchronizePublish(rdlProperty, dataContext, property, reportingStatus)) throw Failure(failures);
                        rdlProperty = PgTables.TapWatchProperties.GetById(property.ID);
                    }
                }

                if (IsCancelRequested) throw new SyncManuallyCancelledException();
                SystemInfo systemInfo = PgTables.SystemInfos.FirstOrDefault() ?? new SystemInfo();
                if (!Property.SynchronizeRetrieve(dataContext, property, rdlProperty, systemInfo, PgTables.Gateways.Rows, true, false, true,
                        reportingStatus, periodsToSync, HowConnected == Connection.TapWatchCom, TapWatchCom == null ? null : TapWatchCom.Device))
                    throw Failure(failures);
                dataContext.SubmitChanges();

                status.Result = TapWatchCommand.Results.Success;
                status.PropertyID = property.ID;
                status.NetworkKey = new TapWatch.Shared.Security.NetworkKey(property.NetworkKey);
                status.Message = string.Empty;
            }
            catch (Exception ex)
            {
                status.Result = TapWatchCommand.Results.Failure;
                status.Message = IsCancelRequested ? cancelReason : ex.Message;
                if (!IsCancelRequested && ErrorOccurred != null) ErrorOccurred(null, new DataLoggerClientErrorEventArgs(status.Message, ex));
            }
            finally
            {
                IsSynchronizing = false;
                if (SyncEnded != null) SyncEnded(null, EventArgs.Empty);
            }
            return status;
        }

        /// <summary>
        /// The failure that a publish or retrieve reported, or a cancel when one was asked for.
        /// </summary>
        private static Exception Failure(List<string> failures)
        {
            if (IsCancelRequested) return new SyncManuallyCancelledException();
            return new InvalidOperationException(failures.Count > 0 ? string.Join("; ", failures) : Resources.SyncFailedText);
        }

        /// <summary>
        /// Erases every property that the connected data logger holds. Returns false when it held none.
        /// </summary>
        public static bool BlankDataLogger()
        {
            if (PgTables.TapWatchProperties.Count == 0) return false;
            PgTables.DeleteProperty();
            return true;
        }
    }
}
