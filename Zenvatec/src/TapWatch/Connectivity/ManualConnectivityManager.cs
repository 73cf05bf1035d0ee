using System;
using System.Collections.Generic;
using System.Linq;
using Zenvatec.EchoStream.Framework.Drivers;
using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.Properties;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using DatabaseResources = Zenvatec.TapWatch.Databases.Properties.Resources;
using Exception = System.Exception;

namespace Zenvatec.TapWatch.Connectivity
{
    /// <summary>
    /// The user's own connections: a sync of the active property started by hand, the RF network
    /// (EchoStream) over the gateway that the system settings name, disconnecting everything, and
    /// the state of the Main window's connectivity tools.
    /// </summary>
    public static class ManualConnectivityManager
    {
        private static Network network;

        public static bool IsManuallySynchronizing { get; internal set; }

        public static bool IsRFNetwork
        {
            get { return network != null && network.IsRunning; }
        }

        /// <summary>Starts a sync of the active property on the Main window's sync worker.</summary>
        public static void InitiateManualSync()
        {
            if (Context.ActiveProperty == null)
            {
                TopMostMessageBox.Show(Resources.NoPropertySelectedText);
                return;
            }
            if (Context.MainForm.synchronizationWorker.IsBusy) return;
            IsManuallySynchronizing = true;
            Context.MainForm.synchronizationWorker.RunWorkerAsync();
        }

        public static void DisconnectAll()
        {
            DisconnectAll(false);
        }

        /// <summary>
        /// Stops the RF network and closes the link to the data logger. With keepStatusMessage the
        /// status bar keeps its message (the scheduler's own).
        /// </summary>
        public static void DisconnectAll(bool keepStatusMessage)
        {
            StopRFNetwork();
            DataLoggerClient.Disconnect();
            if (!keepStatusMessage) Context.SetStatusMessage(Resources.DisconnectedFromReceiverText);
            UpdateConnectivityButtonsEnabledStatus();
        }

        /// <summary>
        /// Stops the RF network when it runs, else opens it over the gateway that the system
        /// settings' serial port names: the data logger's multiplexer ("IP Connection Through
        /// RDL"), the first serial port (the probe) or the named serial port. A failure is
        /// reported, with a message box when interactive.
        /// </summary>
        public static void EnableDisableRF(bool interactive)
        {
            if (IsRFNetwork)
            {
                StopRFNetwork();
                Context.SetStatusMessage(Resources.ReceiverDisconnectedByUserText);
            }
            else
            {
                try
                {
                    Context.SetStatusMessage(Resources.LookingForReceiverText);
                    network = Network.CreateByKind(NetworkNames.Kinds.Ex6540, CreateRFDriver());
                    network.FatalExceptionOccurred += (gateway, exception) =>
                    {
                        StopRFNetwork();
                        Program.HandleError(exception, interactive, false);
                        UpdateConnectivityButtonsEnabledStatus();
                    };
                    network.Start();
                    Context.SetStatusMessage(Resources.LocalReceiverFoundText);
                }
                catch (Exception ex)
                {
                    StopRFNetwork();
                    Context.SetStatusMessage(Resources.ReceiverNotFoundText);
                    // The message parser's failure to load comes wrapped in its type initializer's.
                    Program.HandleError(ex.GetBaseException(), interactive, false);
                }
            }
            UpdateConnectivityButtonsEnabledStatus();
        }

        private static Driver CreateRFDriver()
        {
            string port;
            using (TapWatchDataContext dataContext = Context.GetCacheDataContext())
            {
                SystemSettings systemSettings = dataContext.SystemSettings.FirstOrDefault();
                port = systemSettings == null ? null : systemSettings.SerialPort;
            }
            if (port == DatabaseResources.IPConnectionThroughRDLText)
            {
                if (!DataLoggerClient.IsConnectedRDL) throw new InvalidOperationException(Resources.NotConnectedText);
                return Driver.CreateByKind(DriverNames.Kinds.MultiplexerSocket, PgConnection.Server + ":" + Context.MuxPorts[0]);
            }
            if (string.IsNullOrEmpty(port) || port == DatabaseResources.ProbeText)
            {
                List<string> ports = Driver.CreateByKind(DriverNames.Kinds.SerialPort).Probe(1);
                if (ports.Count == 0) throw new InvalidOperationException(Resources.LocalReceiverNotFoundText);
                port = ports[0];
            }
            return Driver.CreateByKind(DriverNames.Kinds.SerialPort, port);
        }

        private static void StopRFNetwork()
        {
            Network stopping = network;
            network = null;
            if (stopping == null) return;
            try
            {
                stopping.Stop();
                if (stopping.Driver != null) stopping.Driver.Close();
            }
            catch (Exception ex)
            {
                Utility.TraceInformation("ManualConnectivityManager.StopRFNetwork: " + ex.Message);
            }
        }

        /// <summary>Hands the RF network's received messages to the handler too.</summary>
        public static void SubscribeMessageReceived(GatewayEvent handler)
        {
            if (network != null) network.MessageReceived += handler;
        }

        public static void UnsubscribeMessageReceived(GatewayEvent handler)
        {
            if (network != null) network.MessageReceived -= handler;
        }

        /// <summary>
        /// Enables the Main window's connectivity tools for what can be done now: sync and connect
        /// when no sync runs, cancel while one runs, disconnect while a link is up, and names the
        /// RF tool after what it will do.
        /// </summary>
        public static void UpdateConnectivityButtonsEnabledStatus()
        {
            Main main = Context.MainForm;
            if (main == null || main.ToolbarsManager == null) return;
            bool synchronizing = DataLoggerClient.IsSynchronizing || IsManuallySynchronizing;
            main.ConfigureToolEnabled("FileConnectSynchronize", !synchronizing && Context.ActiveProperty != null);
            main.ConfigureTool("CancelSynchronization", synchronizing, synchronizing);
            main.ConfigureToolEnabled("ConnectToPropertyNotInList", !synchronizing);
            main.ConfigureToolEnabled("FileConnectEnableRF", !synchronizing);
            main.ConfigureToolEnabled("Disconnect", main.InScheduler || DataLoggerClient.IsConnectedRDL || IsRFNetwork);
            string caption = IsRFNetwork ? Resources.DisableRF : Resources.EnableRF;
            main.BeginInvokeIfRequired(() => main.ToolbarsManager.Tools["FileConnectEnableRF"].SharedProps.Caption = caption);
        }
    }
}
