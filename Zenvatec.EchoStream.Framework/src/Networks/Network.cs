using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Drivers;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks {
    public abstract class Network : Gateway {

        #region These are intended for accessing through the API
        #region Methods

        /// <summary>
        /// This method is used to create an new type of network gateway from a Drivers.Driver gateway.
        /// </summary>
        /// <param name="kind">NetworkNames.Kind is a string containing the type of gateway driver, which is defined as a string constant.</param>
        /// <returns>Zenvatec.EchoStream.Framework.Networks.Network</returns>
        /// <exception cref="NetworkKindException">Thrown when the network kind is not known to the system.</exception>
        public static Network CreateByKind(String kind) {
            return CreateByKind( kind, null, "none");
        } /* Static CreateByKind() */


        /// <summary>
        /// This method is used to create an new type of network gateway from a Drivers.Driver gateway.
        /// </summary>
        /// <param name="kind">NetworkNames.Kind is a string containing the type of gateway driver, which is defined as a string constant</param>
        /// <param name="driver">A Driver base gateway established by the API for use in communicating with the gateway hardware.</param>
        /// <returns>Zenvatec.EchoStream.Framework.Networks.Network</returns>
        /// <exception cref="NetworkKindException">Thrown when the network kind is not known to the system.</exception>
        public static Network CreateByKind(String kind, Driver driver) {
            return CreateByKind(kind, driver, "none");
        } /* Static CreateByKind() */


        /// <summary>
        /// This method is used to create an new type of network gateway from a Drivers.Driver gateway.
        /// </summary>
        /// <param name="kind">NetworkNames.Kind is a string containing the type of gateway driver, which is defined as a string constant</param>
        /// <param name="driver">A Driver base gateway established by the API for use in communicating with the gateway hardware.</param>
        /// <param name="multiplexerType">The mutliplexer type used to control certain products if they are present on the bus.</param>
        /// <returns>Zenvatec.EchoStream.Framework.Networks.Network</returns>
        /// <exception cref="NetworkKindException">Thrown when the network kind is not known to the system.</exception>
        public static Network CreateByKind(String kind, Driver driver, String multiplexerType) {
            Network me = null;
            // String == compares values, so the kind must match a NetworkNames.Kinds constant
            // exactly, including case.
            if (kind == NetworkNames.Kinds.Ex4000) {
                me = new Ex4000();
            } else if (kind == NetworkNames.Kinds.Ex6040B) {
                me = new Ex6040B();
            } else if (kind == NetworkNames.Kinds.Ex6540) {
                me = new Ex6540();
            } else if (kind == NetworkNames.Kinds.FA403) {
                me = new FA403();
            } else throw new UnknownNetworkKindException(String.Format("Network kind '{0}' is not known!", kind));
            // The driver may be null here; the factory does not check it.
            me.Driver = driver;
            // This goes through the MultiplexerType setter, which is allowed because a newly
            // constructed network is not running yet.
            me.MultiplexerType = multiplexerType;
            return me;
        } /* Static CreateByKind() */


        /// <summary>
        /// This method is used to create a new type of Network gateway object from the data contained in a System.IO Stream.
        /// </summary>
        /// <param name="data">The stream containing the gateway data.</param>
        /// <returns>Zenvatec.EchoStream.Framework.Networks.Network</returns>
        /// <exception cref="InvalidSavedNetworkStateException">Thrown when the saved state is invalid or corrupted.</exception>
        public static Network CreateFromSavedState(Stream data) {
            Stream state;
            try {
                state = AppStorage.LoadStream(data);
            } catch ( Exception e ) {
                // Any failure while loading is rethrown as InvalidSavedNetworkStateException, with
                // the original message appended, so callers only need to handle one exception
                // type.
                throw new InvalidSavedNetworkStateException("Unable to load the saved state! " + e.Message);
            } /* try - catch */
            String kind = XmlSerialize.ReadName(state);

            // The one-argument overload always gives the restored network no driver and a
            // multiplexer type of "none"; a driver has to be attached afterwards before the
            // gateway can run.
            Network me = CreateByKind(kind);
            // ReadName has already consumed part of the stream to find the kind, so it is rewound
            // here; ImportState must read the whole saved document from the start.
            state.Seek(0, SeekOrigin.Begin);
            me.ImportState(state);
            return me;
        } /* Static CreateFromSavedState() */

        #endregion
        #region Properties

        /// <summary>
        /// This property indicates the type of multiplexer that is attached to the gateway. This property will throw an exception
        /// if the value is assigned after gateway operations have begun.
        /// </summary>
        /// <exception cref="NetworkAlreadyRunningException">Thrown when attempting to set the gateway multiplexer type when the gateway is already running.</exception>
        public string MultiplexerType {
            get { return multiplexerType; }
            set {
                // The multiplexer type can only change before start. processState and
                // queueMultiplexerUpdate read it on every pass, so changing it while running would
                // change which commands are sent partway through.
                if ( IsRunning ) 
                        throw new NetworkAlreadyRunningException("Can't change multiplexer type after gateway is started!");
                    multiplexerType = value;
            } /* set */
        } /* MultiplexerType */


        /// <summary>
        /// This method changes the gateway to listen only mode.
        /// </summary>
        public void EnableListenOnly( ) {
            // Switching to the mode already in effect does nothing, queues no multiplexer command
            // and throws nothing, even if messages are pending.
            if (interactionMode == "listen-only") return;

            // Before start, only the local flag changes; the multiplexer learns the mode from the
            // reset pass that setupState triggers at start.
            if ( !IsRunning ) {
                interactionMode = "listen-only";
            } else {
                // While running, the mode cannot change during an exchange, because prepareRequest
                // reads IsInteractive to decide whether queued commands may be sent.
                if ( IsPending )
                        throw new NetworkIsPendingException("Can't switch interaction modes when messages are pending!");
                    lock (interactionMode)
                        interactionMode = "listen-only";

                // Send a multiplexer command to the gateway if there is one
                queueMultiplexerUpdate("mux_interact", false);
            } /* if - else */
        } /* method EnableListenOnly */


        /// <summary>
        /// This method changes the gateway to interactive mode.
        /// </summary>
        /// <exception cref="NetworkIsPendingException">Thrown when attempting to switch interaction modes when a message is pending.</exception>
        public void EnableInteractive( ) {
            // A repeated call does nothing, so no reset is requested and the call does not block.
            if (interactionMode == "interactive") return;
            if (!IsRunning) {
                interactionMode = "interactive";
            } else {
                // The pending check and the reset request are made together so the processing
                // thread cannot start a new exchange between them.
                lock (resetRequest) {
                    if (IsPending)
                        throw new NetworkIsPendingException("Can't switch interaction modes when messages are pending!");
                    lock (interactionMode)
                        interactionMode = "interactive";
                    // Enabling interactive mode needs a full communication reset. processState
                    // then clears the cache, queues the mux interact command with the new mode and
                    // refills the cache.
                    resetRequest = "comm";
                } /* lock - breaks work from another thread! */

                // This wait is fine here since it happens for other network type operations.
                while (resetRequest == "comm")
                    Thread.Sleep(defaults.GatewaySleep);
            } /* if - else */
        } /* method EnableInteractive */


        /// <summary>
        /// This property returns whether the gateway is in interactive mode.
        /// </summary>
        public bool IsInteractive {
            // Only "interactive" counts; "listen-only" and any other value read as false.
            get { return interactionMode == "interactive"; }
        } /* IsInteractive Property */

        #endregion
        #endregion


        #region These are intended for internal use inside a Network object
        #region Public methods
        #region Properties

        /// <summary>
        /// This property returns the product model number of the gateway.
        /// </summary>
        public String ProductModelNumber {
            get { return productModelNumber; }
        } /* ProductModelNumber */


        /// <summary>
        /// Package and private level variable.
        /// This variable is used to determine if the API will validate the outgoing messages.
        /// </summary>
        internal bool Paranoid {
            get { return paranoid; }
            set { paranoid = value; }
        }


        /// <summary>
        /// This property indicates whether the gateway is interactive and the network is arming in two-way mode.
        /// </summary>
        public bool IsTwoWay {
            // Two-way operation requires interactive mode. In listen-only mode this is always
            // false, whatever the defaults say.
            get { return IsInteractive ? defaults.IsTwoWay : false; }
        } /* IsTwoWay */


        /// <summary>
        /// This property indicates whether there are messages pending for the gateway to process.
        /// </summary>
        public bool IsPending {
            get { return isPending; }
        } /* IsPending */


        public bool IsReady {
            // isReady has three states: null means never ready since the last reset, false means
            // not ready, and true means ready.
            get { return isReady.HasValue && isReady.Value; }
        } /* IsReady */


        public bool NeverReady {
            // This is true only between a reset in processState and the first successful report
            // set, or a listen-only report that completes the reports. teardownState and the
            // constructor set false, not null.
            get { return !isReady.HasValue; }
        } /* NeverReady */


        #endregion
        #region Drivers usable methods


        /// <summary>
        /// This method sets the connection and configuration status for the gateway to undefined, meaning conditions need
        /// to be verified again and the gateway configured from its cache. This method should be used to force an update when
        /// data is suspected to be corrupt.
        /// </summary>
        /// <exception cref="NetworkIsPendingException">Thrown when attemping to reset when a messsage is pending.</exception>
        public void ResetConnection() {
            // A reset only works while running, because only the processing thread clears the
            // request.
            checkRunning();
            lock (resetRequest) {
                if ( IsPending ) 
                        throw new NetworkIsPendingException("Can't reset communication when messages are pending!");
                    // "comm" clears the cache and re-reads it. It does not restore defaults; that
                    // is the "config" path.
                    resetRequest = "comm";

            } /* lock - allows interaction with another thread */

            // This blocks until processState picks up the request. The same rule about the calling
            // thread applies as in EnableInteractive.
            while ( resetRequest == "comm" )
                Thread.Sleep(defaults.GatewaySleep);
        } /* ResetConnection */


        /// <summary>
        /// This method restores the network gateway to factory defaults.
        /// </summary>
        /// <exception cref="NetworkIsPendingException">That thrown when attempting to reset an arming shield while a message is pending.</exception>
        public void RestoreFactoryDefaults() {
            checkRunning();
            lock (resetRequest) {
                if ( IsPending ) 
                        throw new NetworkIsPendingException("Can't reset configuration when messages are pending!");
                    // "config" runs the same reset as "comm" and also calls resetConfig, which
                    // derived types override to restore defaults.
                    resetRequest = "config";
            } /* lock - covers multiple threads*/


            // This waits only until the reset has started, not until the gateway has finished
            // reconfiguring. IsPending stays true until then.
            while (resetRequest == "config")
                Thread.Sleep(defaults.GatewaySleep);
        } /* ResetConnection */
        #endregion
        #endregion
        #region Driver exposed methods/functions and indices
        /// <summary>
        /// This indexer is the main method of getting the bulk of data about the network, both the current configuration and
        /// the reported status. The configuration options appear in the following table, grouped by their associated command.
        /// </summary>
        /// <table name="configoptions">
        /// <title>Network Configuration Options</title>
        /// <tgroup cols="3">
        ///     <colspec name="col1" align="center"/>
        ///     <colspec name="col2" align="center"/>
        ///     <colspec name="col3" align="center" colsep="0"/>
        ///     <thead>
        ///         <row>
        ///             <entry>Command</entry>
        ///             <entry>Option</entry>
        ///             <entry>Description</entry>
        ///         </row>
        ///     </thead>
        ///     <tbody>
        ///         <row>
        ///             <entry>network-id</entry>
        ///             <entry>nid</entry>
        ///             <entry>network identifier</entry>
        ///         </row>
        ///         <row>
        ///             <entry>base-report</entry>
        ///             <entry>out_fmt</entry>
        ///             <entry>output format</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>chk_in_rf</entry>
        ///             <entry>check-in interval</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>chk_in_ser</entry>
        ///             <entry>serial check-in interval</entry>
        ///         </row>
        ///         <row>
        ///             <entry>base-screen-cfg</entry>
        ///             <entry>mids</entry>
        ///             <entry>screening market ids</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>no_rf_sup</entry>
        ///             <entry>no RF supervision</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>no_ser_sup</entry>
        ///             <entry>no serial supervision</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>no_acks</entry>
        ///             <entry>no acknowledgements</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>link_sup</entry>
        ///             <entry>link supervision timeout</entry>
        ///         </row>
        ///         <row>
        ///             <entry>base-rx-cfg</entry>
        ///             <entry>redun_time</entry>
        ///             <entry>redundant message window</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>rssi_sup</entry>
        ///             <entry>RSSI supervision level</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>sig_min</entry>
        ///             <entry>minium signal level</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>sign_on_min</entry>
        ///             <entry>minimum sign on level</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>maint_min</entry>
        ///             <entry>minimum maintenance signal level</entry>
        ///         </row>
        ///     </tbody>
        /// </tgroup>
        /// </table>
        /// <table name="statusoptions">
        /// <title>Network Status Options</title>
        /// <tgroup cols="3">
        ///     <colspec name="col1" align="center"/>
        ///     <colspec name="col2" align="center"/>
        ///     <colspec name="col3" align="center" colsep="0"/>
        ///     <thead>
        ///         <row>
        ///             <entry>Command/Message Type</entry>
        ///             <entry>Option</entry>
        ///             <entry>Description</entry>
        ///         </row>
        ///     </thead>
        ///     <tbody>
        ///         <row>
        ///             <entry>heartbeat and all other commands</entry>
        ///             <entry>msg_cnt</entry>
        ///             <entry>GW message counter</entry>
        ///         </row>
        ///         <row>
        ///             <entry>all other commands</entry>
        ///             <entry>sup_msg</entry>
        ///             <entry>gateway supervision message indicator</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>tamper</entry>
        ///             <entry>tamper detected</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>jam</entry>
        ///             <entry>band jam detected</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>reset</entry>
        ///             <entry>GW reset detected</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>link_fail</entry>
        ///             <entry>link has failed</entry>
        ///         </row>
        ///         <row>
        ///             <entry>network-id</entry>
        ///             <entry>nid</entry>
        ///             <entry>GW network ID</entry>
        ///         </row>
        ///         <row>
        ///             <entry>base-report</entry>
        ///             <entry>out_fmt</entry>
        ///             <entry>output format</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>chk_in_rf</entry>
        ///             <entry>check-in interval</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>chk_in_ser</entry>
        ///             <entry>serial check-in interval</entry>
        ///         </row>
        ///         <row>
        ///             <entry>base-screen-cfg</entry>
        ///             <entry>mids</entry>
        ///             <entry>screening market ids</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>no_rf_sup</entry>
        ///             <entry>no RF supervision</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>no_ser_sup</entry>
        ///             <entry>no serial supervision</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>no_acks</entry>
        ///             <entry>no acknowledgements</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>link_sup</entry>
        ///             <entry>link supervision timeout</entry>
        ///         </row>
        ///         <row>
        ///             <entry>base-rx-cfg</entry>
        ///             <entry>redun_time</entry>
        ///             <entry>redundant message window</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>rssi_sup</entry>
        ///             <entry>RSSI supervision level</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>sig_min</entry>
        ///             <entry>minium signal level</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>sign_on_min</entry>
        ///             <entry>minimum sign on level</entry>
        ///         </row>
        ///         <row>
        ///             <entry></entry>
        ///             <entry>maint_min</entry>
        ///             <entry>minimum maintenance signal level</entry>
        ///         </row>
        ///     </tbody>
        ///     </tgroup>
        /// </table>
        /// <param name="key">Each of the available configuration and status options is preferred to the user via 
        /// constant strings. These strings are all contained in the NetworkNames.Status static class. See the table 
        /// for a list of accepted options.</param>
        /// <returns>System.Object</returns>
        public Object this[String key] {
            // All reads and writes go through the Gateway indexer. A write there reaches
            // makeUpdates, which rejects unknown keys.
            get { return base[key]; }
            set { base[key] = value; } 
        }

        #endregion
        #region Drivers exposed messages

        // These just produce the right answer, so make them available for override
        public virtual Message NetworkIdConfigMessage( UInt32? uniqueId ) {
            Message m = new Message();
            return m;
        } /* NetworkIdConfigMessage */


        public virtual Message AppCheckinMessage {
            get {
                Message m = new Message();
                return m;
            } /* get */
        } /* AppCheckinMessage */

        #endregion
        #region Network support routines for Message Contents


        internal void sendRequestMessage(String key, Message message) {
            DebugUtils.WriteLine("Network", "Enqueuing for '{0}', message: {1}", key, message);
            // Requests are only queued here. processState takes one at a time, and only while no
            // other request is in flight.
            this.outgoingMessages.Enqueue(new RequestMessage(key, message));
        } /* sendRequestMessage */


        /// <summary>
        /// Internal method called to setup the message for transmission. This method sets the given fields of the message to null
        /// so they can be filled in later.
        /// </summary>
        /// <param name="message">The message to be filled.</param>
        /// <param name="fields">A list of those message fields to clear.</param>
        internal void fillMessage(Message message, Strings fields) {
            // A key that is present with a null value tells updateConfigMessage to fill that field
            // from the cached configuration just before sending.
            foreach (String key in fields)
                message[key] = null;
        } /* fillMessage */


        // This does nothing
        internal virtual void resetConfig() {
        } /* resetConfig */


        internal virtual void queueUpdate(String key, object value) {

        } /* queueUpdate */


        // This method is intended to allow derived network types to ignore configuration properties that can not be changed
        internal override void makeUpdates(String key, object value) {
            // An unknown option throws before anything is queued, so a bad key never reaches the
            // gateway.
            if (!defaults.ConfigOptions.Contains(key))
                throw new UnknownNetworkConfigException(String.Format("Network config option {0} not recognized!", key));
            // The base queueUpdate ignores the value; only derived types that override it turn
            // updates into requests.
            queueUpdate(key, value);
        } /* makeUpdates */


        /// <summary>
        /// This method is used to pass button data to the API for storage. The data will be available settable and retrievable through the Gateway
        /// class.
        /// </summary>
        /// <param name="name">User defined name.</param>
        /// <param name="location">User defined location.</param>
        /// <param name="notes">User supplied notes.</param>
        public void SetMetaInfo(String name, String location, String notes) {
            // The lock keeps Status, which copies data under the same lock, from seeing a mix of
            // old and new meta fields.
            lock (this.data) {
                this.data["name"] = name;
                this.data["loc"] = location;
                this.data["notes"] = notes;
            } /* Lock */
        } /* setName */


        internal virtual bool requestIsReport() {
            return false;
        } /* requestIsReport */


        internal virtual bool requestIsNetworkIdConfig() {
            return false;
        } /* requestIsNetworkIdConfig */


        internal virtual bool responseIsCheckin(Message response) {
            // Any command ending in "-sup" counts as a check-in. The cast requires "cmd" to be a
            // string, and it must not be null.
            return ((String)response["cmd"]).EndsWith("-sup");
        } /* responseIsCheckin */


        internal virtual bool responseIsReport(Message response) {
            return false;
        } /* responseIsReport */


        internal virtual bool reportsAreComplete() {
            return false;
        } /* reportsAreComplete */
        #endregion
        #endregion
        #region Network processing core methods

        /// <summary>
        /// This method removes any old data from the data cache, and triggers the driver to take care of anything it needs
        /// to do when it loses its connection to the gateway, i.e. cancels reports, etc.
        /// </summary>
        private void clearCache() {
            // The lock keeps Status readers from seeing a half-cleared cache.
            lock (data) {
                foreach (String key in defaults.StatusFields)
                    data[key] = null;
                foreach (String key in defaults.ConfigOptions)
                    data[key] = null;
                // Static info fields keep any value already cached and are only added if missing,
                // so they survive a reset.
                foreach (String key in defaults.StaticInfoFields)
                    if (!data.ContainsKey(key))
                        data[key] = null;
                // Info fields that are not static are cleared so stale values from before the
                // reset do not show.
                foreach (String key in defaults.InfoFields)
                    if (!defaults.StaticInfoFields.Contains(key))
                        data[key] = null;
            } /* lock */
        } /* clearCache */


        /// <summary>
        /// This method is triggered at the beginning of the gateway startup. This method is not used to actually complete startup however,
        /// see the fillCache method for that. This method either clears the cache or does nothing, depending on whether the gateway has been
        /// configured with a serialized configuration.
        /// </summary>
        internal virtual void fillCache() {
            // The base version sets nothing up; it only clears pending so queued requests can
            // flow. Derived types override it to queue the initial reports.
            isPending = false;
        } /* fillCache */


        /// <summary>
        /// This method is responsible for providing the driver the opportunity to do anything that needs to be done when the method
        /// is first started, and is provided as a counterpart to the teardownState method.
        /// </summary>
        private void setupState() {
            // Pending is set before the cache is cleared so callers waiting on IsPending do not
            // start changes during startup.
            isPending = true;
            clearCache();
            // The gateway needs to be reset the next time it is initialized in case networks were configured by a different communicator.
            resetRequest = "comm"; 
        } /* setupState */


        /// <summary>
        /// Unlike the setupState method, this method is not provided to the driver to do work. Shutting down involves resetting the values that
        /// might have changed when the method was running.
        /// </summary>
        private void teardownState() {
            // Readiness becomes false, not null, after shutdown. A later reset sets it back to
            // null so the ready event can fire again.
            isReady = false;
            isPending = false;
        } /* teardownState */


        /// <summary>
        /// This method is used to always prepares the request for transmission. These preparations
        /// include validating that the user intent is legal.
        /// </summary>
        /// <param name="field">The option the user wishes to configure.</param>
        private void prepareRequest(String field) {
            // If the network is not in interactive mode, respond appropriately.
            if (!IsInteractive && !requestIsMultiplexerConfig()) {
                // Send notification
                String type = string.Empty;
                if (requestIsReport())
                    type = "check-in";
                else
                    type = "config";
                // The refusal is still reported, as a check-in or config event depending on the
                // request, so a caller waiting for an answer gets one.
                this.notify(type, null, field, "Gateway can not be given commands!");
                DebugUtils.WriteLine("Network", "Gateway can not be given commands.");
                // The above notification might be the first one that would otherwise set the network ready!
                if (!this.isReady.HasValue && requestIsReport() && reportsAreComplete()) {
                    isReady = true;
                    this.notify("ready", true, null, string.Empty);
                } /* if */
                // Replacing the request with an empty Message leaves "cmd" null. processState then
                // skips sending and takes the next queued request.
                request = new Message();
                return;
            } /* if */

            // A network used to need to check if it were ready AFTER user configuration, but there are semantics to having invalid config that seem
            // better, so will relax this so that communication enabling/disabling can be done at all times.
            if (!NeverReady && !IsReady) {
                String notes = "Gateway is not ready for configuration.";
                DebugUtils.WriteLine("Network", notes);
                // A plain config change for a field with no cached value is reported as a config
                // failure. Everything else fails through notifyFail, which also clears readiness.
                if (!requestIsReport() && !requestIsNetworkIdConfig() && !requestIsMultiplexerConfig() && this.data[field] == null) {
                    this.notify("config", false, field, notes);
                } else {
                    notifyFail(notes);
                } /* if - else */
                request = new Message();
                return;
            } /* if */


            // At this point the MUX needs to process the command, so don't perform inspections
            if (requestIsMultiplexerConfig())
                return;

            // This first check only works for non-list entries
            if (field != string.Empty && field != "nid" && data[field] != null && data[field].Equals(request[field])) {
                DebugUtils.WriteLine("Network", "Gateway configuration would be unchanged.");
                // An unchanged value still gets a success event, so the caller is answered without
                // a round trip to the gateway.
                notify("config", true, field, string.Empty);
                request = new Message();
                return;
            } /* if */

            if (field == "mids") {
                Strings mids = new Strings();
                for (int i = 0; i < defaults.MarketIdCount; i++) {
                    // The keys are numbered from zero. With MarketIdCount 4, they are scr_0_market
                    // to scr_3_market, and missing entries are skipped.
                    Object id = request[String.Format("scr_{0}_market", i)];
                    if (id != null)
                        mids.Add((String)id);
                } /* for */

                // A list only counts as unchanged when the cache holds a list and Strings.Equals
                // reports a match; an empty cache always sends.
                if (data[field] != null && mids.Equals(data[field])) {
                    DebugUtils.WriteLine("Network", "Gateway configuration would be unchanged for market ids.");
                    notify("config", true, field, string.Empty);
                    request = new Message();
                    return;
                } /* if */
            } /* if */

            // If the request is unmodified, we want to save all the settings
            if (!updateConfigMessage(request)) {
                DebugUtils.WriteLine("Network", "Current configuration unknown, can't update gateway.");
                notify("config", false, field, "Current configuration unknown, can't update!");
                request = new Message();
            } /* if */
        } /* prepareRequest */


        /// <summary>
        /// This method is used to create a notification of a failed network interface action.
        /// </summary>
        /// <param name="comment">The message comment.</param>
        private void notifyFail(String comment) {
            // This stays true, so readiness is dropped, unless updateMultiplexer reports that the
            // failure should leave readiness alone.
            Boolean dropReady = true;
            if (requestIsReport())
                this.notify("check-in", false, (String)request["cfg_action"], comment);
            else if (requestIsNetworkIdConfig())
                this.notify("config", false, "nid", comment);
            else if (requestIsMultiplexerConfig()) {
                // updateMultiplexer returns true for an explicit rejection, which leaves readiness
                // alone; a multiplexer that did not answer makes the network not ready.
                if (updateMultiplexer(request, false, comment))
                    dropReady = false;
            } else
                updateConfig(request, false, comment);
            if (dropReady) {
                isReady = false;
                // The request's own status, such as "unauth" or "rejected", goes into the field
                // slot of the ready event.
                this.notify("ready", false, request.Status, comment);
            } /* if */
        } /* notifyFail */


        /// <summary>
        /// This is the main method of the network driver class which handles the processing of messages to and from
        /// the gateway hardware. Overriden in all derived types.
        /// </summary>
        /// <param name="isAnyWorkDone">If this method does work, a true value must be appended to this list.</param>
        private void processState(List<Boolean> isAnyWorkDone) {
            Boolean isWorkDone = false;
            // The value is read once before the lock. The branch for "config" still knows which
            // reset was asked for after resetRequest is set back to "none".
            String reset = this.resetRequest;

            if (reset != "none") {
                lock (this.resetRequest) {
                    // Pending is set and readiness set to null before resetRequest goes back to
                    // "none". Waiting callers resume with the network already marked pending and
                    // never ready.
                    this.isPending = true;
                    this.isReady = null;
                    // Setting this releases the wait loops in ResetConnection,
                    // RestoreFactoryDefaults and EnableInteractive.
                    this.resetRequest = "none";
                } /* lock */

                this.clearCache();

                if (reset == "config")
                    resetConfig();

                // If the network is not in interactive mode disable the RF link
                queueMultiplexerUpdate("mux_interact", interactionMode == "interactive");

                // fillCache comes last so the initial report requests are queued after the mux
                // command. Its reset of pending is then cleared again by the next send.
                fillCache();

                isWorkDone = true;
            } /* reset config */


            // Process the API interface
            if (request["cmd"] == null) {
                if ( outgoingMessages.Count > 0 ) {
                    RequestMessage job = this.outgoingMessages.Dequeue();
                    request = job.Message;
                    String fld = job.Field;
                    isWorkDone = true;
                    DebugUtils.WriteLine("Network", "Sending message for '{0}': {1}", fld, request);
                    prepareRequest(fld);
                    // We'll clear the request here when not valid for transmission. We know the request isn't actually valid because in
                    // a correct message this must be populated.
                    if ( request["cmd"] != null ) {
                        // Check runs the message's own validation. A failed check is reported like
                        // a gateway failure and never transmitted.
                        if (!request.Check()) {
                            DebugUtils.WriteLine("Network", "Bad Command: {0}", request.ErrorMessage);
                            this.notifyFail("Bad command: "+request.ErrorMessage);
                            request = new Message();
                        } else {
                            TransmitMessage(request);
                            // The retry counter is reset for each new request, so retries from one
                            // report do not use up another's.
                            requestRetries = 0;
                            DebugUtils.WriteLine("Network", "Sent.");                            
                            isPending = true;
                        } /* request okay - else */
                    } /* if */
                } else {
                    if (isPending)
                        DebugUtils.WriteLine("Network", "No more messages to send to the gateway.");
                    // Pending clears only when the queue is empty and no request is in flight.
                    isPending = false;
                } /* if - else */
            } else {
                // "unsent" and "pending" mean the driver still holds the message, so there is
                // nothing to decide yet.
                if (this.request.Status != "unsent" && this.request.Status != "pending") {
                    if (this.request.Status == "sent") {
                        DebugUtils.WriteLine("Network", "Gateway has acknoweldged message.");
                        isWorkDone = true;
                        if (requestIsReport()) {
                            // An acknowledged report is not finished. It waits for the matching
                            // report message from the device side, which ends it below.
                            this.request.Status = "waiting";
                        } else if (this.requestIsNetworkIdConfig()) {
                            // The new id is cached only after the gateway acknowledges it, which
                            // is why the unchanged check in prepareRequest skips "nid".
                            lock (this.data)
                                this.data["nid"] = request["nid"];
                            notify("config", true, "nid", string.Empty);
                            request = new Message();
                            requestResponse = string.Empty;
                            DebugUtils.WriteLine("Network", "Request (nid cfg) is complete.");
                            Strings nidCfgSent = new Strings();
                            nidCfgSent.Add("nid");
                            // The network id is passed on explicitly here, because updateConfig
                            // removes "nid" from what it passes on.
                            rippleConfig(nidCfgSent);
                        } else if (this.requestIsMultiplexerConfig()) {
                            updateMultiplexer(request, true, string.Empty);
                            request = new Message();
                            requestResponse = string.Empty;
                            DebugUtils.WriteLine("Network", "Request (mux cfg) is complete.");
                        } else {
                            updateConfig(request, true, string.Empty);
                            request = new Message();
                            requestResponse = string.Empty;
                            DebugUtils.WriteLine("Network", "Request (gateway cfg) is complete.");
                        } /* if */
                    // This is the timeout on retries - might happen between different reports
                    } else if (this.request.Status == "waiting" && this.requestIsReport()) {
                        // Retry timing starts from the request's last status change. For example,
                        // with RfTimeout 5000 and LastChanged 12:00:00.000, the resend happens on
                        // the first pass after 12:00:05.000.
                        if (request.LastChanged.AddMilliseconds(defaults.RfTimeout) < DateTime.Now) {
                            isWorkDone = true;
                            // With NetworkRetries 3, a report is resent up to three times. The
                            // fourth timeout fails it and drops readiness through notifyFail.
                            if (requestRetries < defaults.NetworkRetries) {
                                request.Status = "unsent";
                                // The resend passes the saved requestResponse along with the
                                // request.
                                TransmitMessage(request, requestResponse);
                                DebugUtils.WriteLine("Network", "Resending message to gateway due to timeout.");
                                requestRetries++;
                            } else {
                                notifyFail("Gateway response incomplete!");
                                DebugUtils.WriteLine("Network", "Failed due to timeout with gateway.");                            
                                request = new Message();
                                requestResponse = string.Empty;
                            } /* resend - else request done */
                        } /* if */
                    } else {
                        // Any other final status, such as "unauth" set by validateMessage, ends
                        // the request as a failure.
                        this.notifyFail(string.Format("Gateway will not respond! Reason was '{0}'!", request.Status));
                        DebugUtils.WriteLine("Network", "Failed due to gateway. Reason was '{0}'.", request.Status);
                        request = new Message();
                        requestResponse = string.Empty;
                        isWorkDone = true;
                    } /* if - else */
                } /* Message not done */
            } /* If */


            // Process the device interface
            if (incomingMessages.Count > 0) {
                Message message = this.incomingMessages.Dequeue();
                DebugUtils.WriteLine("Network", "Processing @ {0}.{1}: {2}", DateTime.Now.Second, DateTime.Now.Millisecond, message);                
                isWorkDone = true;
                // Check-ins are handled even while a request is in flight, and they never end the
                // request.
                if (responseIsCheckin(message)) {
                    // Info, status and the check-in time are updated under one lock, so Status
                    // never shows a check-in time without its matching data.
                    lock (this.data) {
                        updateInfo(message);
                        updateStatus(message);
                        this.data["last_check_in"] = DateTime.Now;
                    } /* lock - cover all data updates */
                    this.notify("check-in", true, null, string.Empty);

                // This is a response to a network request, and it's either being waited for or pending. This means that it's complete, so we should 
                // update and move on to the next report request.
                } else if (requestIsReport() && (request.Status == "pending" || request.Status == "waiting")) {
                    // A report only ends the current request when its rpt_type matches the
                    // cfg_action that was asked for. Other report messages are dropped.
                    if ( responseIsReport(message) && message["rpt_type"] != null && message["rpt_type"].Equals(request["cfg_action"])) {
                        lock (this.data) {
                            updateConfig(message, true, string.Empty);
                        } /* lock */
                        // Enabling a network requires knowledge of all reports.
                        if (!this.isReady.HasValue && this.reportsAreComplete()) {
                            isReady = true;
                            this.notify("ready", true, null, string.Empty);
                        } /* if */
                        request = new Message();
                        requestResponse = string.Empty;
                        DebugUtils.WriteLine("Network", "Request (report) is complete.");
                    } /* Got good response this time */
                } /* Incoming request type - else */
            } /* validate response - else nothing to do */
            // Each pass adds exactly one entry, true or false, so the caller can tell whether any
            // step did work.
            isAnyWorkDone.Add(isWorkDone);
        } /* processMessages */


        /// <summary>
        /// This method sends a notification when a previously known value has changed.
        /// </summary>
        /// <param name="type">The event type.</param>
        /// <param name="success">Whether the change was a success.</param>
        /// <param name="field">The changed field.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="oldValue">The previous value.</param>
        /// <param name="comment">The notification comment.</param>
        private void checkNotify(String type, Boolean success, String field, Object newValue, Object oldValue, String comment) {
            // No event is raised when there was no old value, so filling the cache after a reset
            // does not fire change events. It also does not fire when the value is equal.
            if (oldValue != null && !oldValue.Equals(newValue))
                notify(type, success, field, comment);
        } /* checkNotify */


        private void updateInfo(Message message) {
            // This will not be true for serial messages
            Object value;
            // Info fields are cached without events. A null in the message keeps the cached value.
            foreach (String key in this.defaults.InfoFields) {
                value = message[key];
                if (value != null)
                    data[key] = value;
            } /* foreach */
        } /* updateInfo */


        private void updateStatus(Message message) {
            Object value, old;
            foreach (String key in defaults.StatusFields) {
                value = message[key];
                if (value != null) {
                    old = data[key];
                    data[key] = value;
                    // Status changes use the field name itself as the event type, for example
                    // "tamper" or "jam", which match the event callbacks.
                    checkNotify(key, true, key, value, old, string.Empty);
                } /* if */
            } /* foreach */
        } /* updateStatus */


        private void updateConfig(Message message, Boolean success, String comment) {
            Strings done = new Strings();
            foreach (String key in defaults.ConfigOptions) {
                // "mids" is not a single message field. It is built from the numbered scr_N_market
                // fields below.
                if ( key == "mids" )
                    continue;

                Object value = message[key];
                if (value != null) {
                    // If this is an assignment, we know data[key] doesn't exist yet - it's already null
                    Object old = data[key];
                    // On failure, the cache is kept and the config event reports the value that
                    // was rejected.
                    if (success) {
                        data[key] = value;
                        // Check-in always reports, we know there isn't an old value in check-ins
                        if ( old != null )
                            done.Add( key );
                    } /* if */
                    checkNotify("config", success, key, value, old, comment);
                } /* if */
            } /* foreach */

            // Perform market ID evaluation (we know this is a report)
            Strings newMids = new Strings();

            for (int i = 0; i < defaults.MarketIdCount; i++) {
                String mid = (String)message[String.Format("scr_{0}_market", i)];
                if ( mid != null )
                    newMids.Add(mid);
            } /* for */

            // Market ids are only taken as a full set. With MarketIdCount 4 and only three
            // scr_N_market fields present, the cache and events are left alone.
            if ( newMids.Count == this.defaults.MarketIdCount ) {
                Strings oldMids = (Strings)data["mids"];
                if ( success ) {
                    data["mids"] = newMids;
                    if ( oldMids != null )
                        done.Add("mids");
                    checkNotify("config", success, "mids", newMids, oldMids, comment);
                } /* if */
            } /* if */

            // NetworkId is special, strip it out since configuration doesn't ripple automatically for it (send Ex4010 / all 4080Ss.
            if (done.Contains("nid"))
                done.Remove("nid");

            // Nothing is passed on when only new values were cached.
            if (done.Count > 0)
                this.rippleConfig(done);
        } /* updateConfig */


        private Boolean updateConfigMessage(Message message) {
            // A market id screening request carries its own full list, so no fields are filled
            // from the cache.
            if ((String)message["cfg_action"] == "scr-mids")
                return true;

            foreach (String key in this.defaults.ConfigOptions) {
                // Only fields that are present but null, as marked by fillMessage, are filled.
                // Fields the caller set are left as they are.
                if ( message.ContainsKey( key ) && message[key] == null ) {
                    // One missing cached value makes the whole message fail, so the message is
                    // never sent partly filled.
                    if ( data[key] == null )
                        return false;
                    message[key] = data[key];
                } /* if */
            } /* foreach */

            return true;
        } /* updateConfigMessage */


        /// <summary>
        /// This never holds null: the constructor adds an empty handler, and the event's add and
        /// remove lock on the current delegate.
        /// </summary>
        private ConfigTask rippleConfig;

        internal event ConfigTask RippleConfig {
            add {
                lock (rippleConfig)
                    rippleConfig = value + rippleConfig;
            } /* add */
            remove {
                lock (rippleConfig)
                    rippleConfig -= value;
            } /* remove */
        } /* RippleConfig */


        internal void notify(String type, Boolean? success, String field, String notes) {
            // An empty type is dropped without an event.
            if (type == string.Empty)
                return;
            NetworkEventInfo me = new NetworkEventInfo();
            me["type"] = type;
            me["success"] = success;
            me["field"] = field;
            me["notes"] = notes;
            // The status is copied when the event is queued, not when it is delivered, so handlers
            // see the state at the time of the change.
            me["status"] = this.Status;
            // Events are only queued here. processCallback delivers them, one per pass, on the
            // callback thread.
            this.events.Enqueue(me);
        } /* notify */


        /// <summary>
        /// This method runs the PerformCallbacks delegate every time gateway.Flush() is called.
        /// </summary>
        /// <param name="isAnyWorkDone">If this method does work, a true value must be appended to this list.</param>
        private void processCallback(List<Boolean> isAnyWorkDone) {
            Boolean isWorkDone = false;

            if (events.Count > 0) {
                NetworkEventInfo me = events.Dequeue();
                String type = (String)me["type"];
                DebugUtils.WriteLine("Network", "Callback for event: {0} was {1} for {2}. {3} {4}", me.Type, me.Success, me.Field, me.Notes, me.Status);
                // The delegate is looked up at delivery time, so a handler added after the event
                // was queued still receives it.
                NetworkEvent handler = (NetworkEvent)callbacks[type];
                if (handler != null) {
                    try {
                        handler(this, me);
                    } catch ( Exception e ) {
                        // A failing handler is reported through eventExceptionOccurred. Failures
                        // inside that report are swallowed, so one bad subscriber cannot stop
                        // event delivery.
                        try {
                            this.eventExceptionOccurred(this, e);
                        } catch {}
                    } /* try - catch */
                    // A pass only counts as work when a handler existed. An event with no
                    // subscribers is dropped and counts as no work.
                    isWorkDone = true;
                } /* if */
            } /* if */
            isAnyWorkDone.Add(isWorkDone);
        } /* processCallback */


        #endregion
        #region External events and status

        /// <summary>
        /// This property indicates the human readable current status of the gateway in one derived class.
        /// </summary>
        public virtual NetworkStatus Status {
            get {
                NetworkStatus me = new NetworkStatus();
                lock (this.data) {                    
                    foreach (String key in this.data.Keys) {
                        // Lists are copied, so callers can change the returned status without
                        // changing the cache.
                        if ( this.data[ key ] is Strings )
                            me[ key ] = new Strings((Strings)this.data[ key ]);
                        else if ( this.data[ key ] is Uints )
                            me[ key ] = new Uints((Uints)this.data[ key ]);
                        else
                            me[key] = this.data[key];
                    } /* foreach */
                } /* lock */
                return me;
            } /* get */
        } /* Status */

        #region Status properties

        /// <summary>
        /// This property returns the user supplied name set for the gateway driver.
        /// </summary>
        public String Name {
            // The meta properties read the indexer, which holds whatever SetMetaInfo stored; they
            // are null until it is called.
            get { return (String)this["name"]; }
        } /* Name */


        /// <summary>
        /// This property returns the user supplied location set for the gateway driver.
        /// </summary>
        public String Location {
            get { return (String)this["loc"]; }
        } /* Location */


        /// <summary>
        /// This property returns the user supplied notes set for the gateway driver.
        /// </summary>
        public String Notes {
            get { return (String)this["notes"]; }
        } /* Notes */

        /// <summary>
        /// This property indicates the message count of the gateway. The message count increments every time a message transmission is
        /// attempted.
        /// </summary>
        public UInt32? MessageCount {
            get { return (UInt32?)this["msg_cnt"]; }
        } /* MessageCount */


        /// <summary>
        /// This property will be null if the gateway has never heard a check-in message from it's network devices. In that case the gateway is likely
        /// incorrectly configured. This property can be used to look for failed network communication. This value will not be accurate
        /// while the gateway is pending.
        /// </summary>
        public DateTime? LastCheckIn {
            get { return (DateTime?)this["last_check_in"]; }
        } /* LastCheckIn */


        public Boolean? IsSupervisionMessage {
            get { return (Boolean?)this["sup_msg"]; }
        } /* IsSupervisionMessage */

        #endregion
        #region Configuration properties
        /// <summary>
        /// This property indicates the network identifier.
        /// </summary>
        public UInt32? NetworkId {
            get { return (UInt32?)this["nid"]; }
            set { this["nid"] = value; }
        } /* NetworkId */


        /// <summary>
        /// This property indicates the check-in inteval for devices on the network in milliseconds.
        /// </summary>
        public UInt32? CheckInRfInterval {
            get { return (UInt32?)this["chk_in_rf"]; }
            set { this["chk_in_rf"] = value; }
        } /* CheckInRfInterval */


        /// <summary>
        /// This property indicates the check-in interval used for devices when connected in the serial bus. It is only relevant when the network 
        /// has serial peripherals present.
        /// </summary>
        public UInt32? CheckInSerialInterval {
            get { return (UInt32?)this["chk_in_ser"]; }
            set { this["chk_in_ser"] = value; }
        } /* CheckInSerialInterval */


        /// <summary>
        /// This property indicates the link supervision timeout of the network in milliseconds.
        /// </summary>
        public UInt32? LinkSupervisionTimeout {
            get { return (UInt32?)this["link_sup"]; }
            set { this["link_sup"] = value; }
        } /* LinkSupervisionTimeout */


        /// <summary>
        /// This property indicates the report format of the gateway.
        /// </summary>
        public String OutputFormat {
            get { return (String)this["out_fmt"]; }
            set { this["out_fmt"] = value; }
        } /* OutputFormat */


        /// <summary>
        /// This property indicates whether the network is configured to use supervision for serial peripherals present. If set to true,
        /// the network will not supervise devices present on the serial bus.
        /// </summary>
        public Boolean? NoSerialSupervision {
            get { return (Boolean?)this["no_ser_sup"]; }
            set { this["no_ser_sup"] = value; }
        } /* NoSerialSupervision */


        /// <summary>
        /// This property indicates whether the network is configured to use acknowledgements. If set true, the products will not send
        /// acknowledgements.
        /// </summary>
        public Boolean? NoAcks {
            get { return (Boolean?)this["no_acks"]; }
            set { this["no_acks"] = value; }
        } /* NoAcks */


        /// <summary>
        /// This property indicates that network is configured not to use RF supervision. This only 
        /// affects the reports that the gateway gives through its API.
        /// </summary>
        public Boolean? NoRfSupervision {
            get { return (Boolean?)this["no_rf_sup"]; }
            set { this["no_rf_sup"] = value; }
        } /* NoRfSupervision */


        /// <summary>
        /// This method triggers a mass update of the network members with the new screening and maintenance values. Active status between a sign off and sign
        /// on screening is controlled by those market ids received first at a signal level above the signal minimum. Once a radio is in this state, the market
        /// ids need to be reset to the default containing only the UPB identifier. The gateway can pass out of this state at any time due to a signal loss, and 
        /// return to normal operation.
        /// </summary>
        public List<String> ScreeningMarketIds {
            get { return (List<String>)this["mids"]; }
            set { this["mids"] = value; }
        } /* MarketIdCount */

        #endregion

        /// <summary>
        /// This method returns the set redundancy time in milliseconds.
        /// </summary>
        internal UInt32? RedundantMessageWindow {
            get { return (UInt32?)this["redun_time"]; }
            set { this["redun_time"] = value; }
        } /* RedundantMessageWindow */


        /// <summary>
        /// This property indicates the RSSI supervision level configured on the network.
        /// </summary>
        internal UInt32? RssiSupervisionLevel {
            get { return (UInt32?)this["rssi_sup"]; }
            set { this["rssi_sup"] = value; }
        } /* RssiSupervisionLevel */


        /// <summary>
        /// This property indicates the minimum signal level of the network.
        /// </summary>
        internal UInt32? MinimumSignalLevel {
            get { return (UInt32?)this["sig_min"]; }
            set { this["sig_min"] = value; }
        } /* MinimumSignalLevel */


        /// <summary>
        /// This property indicates the network minimum sign on level.
        /// </summary>
        internal UInt32? MinimumSignOnLevel {
            get { return (UInt32?)this["sign_on_min"]; }
            set { this["sign_on_min"] = value; }
        } /* MinimumSignOnLevel */


        internal UInt32? MinimumNetworkMaintenanceSignalLevel {
            get { return (UInt32?)this["maint_min"]; }
            set { this["maint_min"] = value; }
        } /* MinimumNetworkMaintenanceSignalLevel */


        public Boolean? IsJammed {
            get { return (Boolean?)this["jam"]; }
        } /* IsJammed */


        public Boolean? IsTampered {
            get { return (Boolean?)this["tamper"]; }
        } /* IsTampered */


        public Boolean? IsReset {
            get { return (Boolean?)this["reset"]; }
        } /* IsReset */


        public Boolean? IsLinkFailed {
            get { return (Boolean?)this["link_fail"]; }
        } /* IsLinkFailed */

        #endregion

        #region Event Callbacks

        private Dictionary<String, NetworkEvent> callbacks;


        /// <summary>
        /// This method provides a an alphase indexer for the 
        /// antegate's callback cache. Each callback is allowed
        /// to be a multicast (a delegate function).
        /// </summary>
        /// <param name="type">String containing the callback type.</param>
        /// <param name="callback">Network.Events.NetworkEvent callback</param>
        private void addCallback( string type, NetworkEvent callback ) {
            lock (callbacks)
                callbacks[type] = (NetworkEvent)Delegate.Combine(callbacks[type], callback);
        } /* addCallback */


        /// <summary>
        /// This method removes a specific delegate function for the given type while leaving
        /// any others intact.
        /// </summary>
        /// <param name="type">String containing the event type</param>
        /// <param name="callback">Network.Events.NetworkEvent Callback</param>
        private void removeCallback(string type, NetworkEvent callback) {
            lock (callbacks)
                callbacks[type] = (NetworkEvent)Delegate.Remove(callbacks[type], callback);
        } /* removeCallback */

        #region Available events

        /// <summary>
        /// This event is triggered every time the network readiness for configuration changes.
        /// </summary>
        public event NetworkEvent ReadyChanged {
            add { addCallback("ready", value); }
            remove { removeCallback("ready", value); }
        } /* ReadyChanged Event */


        /// <summary>
        /// This event is triggered every time the network receives a heartbeat or supervision message.
        /// </summary>
        public event NetworkEvent CheckedIn {
            add { addCallback("check-in", value); }
            remove { removeCallback("check-in", value); }
        } /* CheckedIn Event */


        /// <summary>
        /// This event is triggered every time any network configuration options has changed. If the dataOther contains class of DictionaryEntry, then the entry represents the 
        /// property changed, and the value changed.
        /// </summary>
        public event NetworkEvent ConfigChanged {
            add { addCallback("config", value); }
            remove { removeCallback("config", value); }
        } /* ConfigChanged Event */


        /// <summary>
        /// This event is triggered every time the gateway network tamper flag changes. The dataOther parameter will always be null.
        /// </summary>
        public event NetworkEvent TamperStatusChanged {
            add { addCallback("tamper", value); }
            remove { removeCallback("tamper", value); }
        } /* TamperStatusChanged Event */


        /// <summary>
        /// This event is triggered every time the gateway network jam flag changes. The dataOther parameter will always be null.
        /// </summary>
        public event NetworkEvent JamStatusChanged {
            add { addCallback("jam", value); }
            remove { removeCallback("jam", value); }
        } /* JamStatusChanged Event */


        /// <summary>
        /// This event is triggered every time the gateway network reset flag changes. The flag will always change to 0 after a check-in
        /// period after a reset. The dataOther parameter will always be null.
        /// </summary>
        public event NetworkEvent ResetStatusChanged {
            add { addCallback("reset", value); }
            remove { removeCallback("reset", value); }
        } /* ResetStatusChanged Event */


        /// <summary>
        /// This event is triggered when the gateway detects link failure due to too many missed audits. It won't fire again until 
        /// it has re-established that the link has been reestablished. The dataOther parameter will always be null.
        /// </summary>
        public event NetworkEvent LinkStatusChanged {
            add { addCallback("link_fail", value); }
            remove { removeCallback("link_fail", value); }
        } /* LinkStatusChanged Event */


        /// <summary>
        /// This event is triggered when the multiplexer config changes.
        /// </summary>
        public event NetworkEvent MultiplexerConfigChanged {
            add { addCallback("mux-config", value); }
            remove { removeCallback("mux-config", value); }
        } /* MultiplexerConfigChanged */


        #endregion
        #endregion
        #region Multiplexer

        internal string multiplexerType;


        /// <summary>
        /// This method updates the multiplexer state.
        /// </summary>
        /// <param name="key">The multiplexer state cache key.</param>
        /// <param name="value">The new value.</param>
        /// <returns></returns>
        private Boolean queueMultiplexerUpdate(string key, Object value) {
            // With no multiplexer, nothing is queued and the caller gets false.
            if (this.MultiplexerType == "none")
                return false;

            Message request = new Message();
            request["cmd"] = "mux-cfg";

            // Only "mux_interact" fills in an action and value. Any other key queues a bare
            // "mux-cfg" command.
            if ( key == "mux_interact" ) {
                request["cfg_action"] = "interact";
                request[key] = value;               
            }

            // The mux key doubles as the request's field name, which is what prepareRequest and
            // the notifications receive.
            sendRequestMessage(key, request);
            return true;
        } /* queueMultiplexerUpdate */


        /// <summary>
        /// This method returns a boolean indicating a multiplexer configuration request to the gateway.
        /// </summary>
        /// <returns>Boolean</returns>
        private Boolean requestIsMultiplexerConfig() {
            // The current request is the one checked, so the answer changes as soon as the request
            // is replaced.
            return (String)request["cmd"] == "mux-cfg";
        } /* requestIsRfConfig */


        /// <summary>
        /// This method updates the gateway cache for multiplexer configuration requests.
        /// </summary>
        /// <param name="message">The message response of the gateway.</param>
        /// <param name="success">Boolean value indicating if the multiplexer configuration was a success.</param>
        /// <param name="comment">The return message comment.</param>
        /// <returns>Boolean</returns>
        public Boolean updateMultiplexer(Message message, Boolean success, String comment) {
            // If this fails because the RF link couldn't be disabled, shouldn't reset pending status like might normally occur.
            Boolean keepReady = true;

            string notificationField = string.Empty;
            // For non-interact actions, the event goes out with an empty field.
            if ((String)message["cfg_action"] == "interact")
                notificationField = "mux_interact";

            
            if ( !success ) {
                // Only an explicit rejection returns true, so notifyFail keeps the network ready;
                // any other failure returns false and readiness is dropped.
                if ( message.Status == "rejected" ) {
                    // When the multiplexer rejects a request to turn interaction on, the local
                    // mode falls back to listen-only, so IsInteractive matches the hardware.
                    if ( notificationField == "mux_interact" && (Boolean)message["mux_interact"] ) {
                        lock (interactionMode)
                            interactionMode = "listen-only";
                        comment = "Multiplexer refused to grant interactive mode!";
                        keepReady = true;
                    } /* if */
                } else {
                    keepReady = false;
                } /* if - else */
            } /* if */

            // Success and failure both notify "mux-config" subscribers.
            this.notify("mux-config", success, notificationField, comment);
            return keepReady;
        } /* updateMultiplexer */


        #endregion 

        internal string requestResponse;

        int requestRetries;
        internal Message request;
        UInt32? messageCount;
        String resetRequest;
        ThreadSafeQueue<Message> incomingMessages;
        ThreadSafeQueue<RequestMessage> outgoingMessages;
        ThreadSafeQueue<NetworkEventInfo> events;

        internal NetworkDefaults defaults;

        internal string productModelNumber;



        bool isPending;
        /// <summary>
        /// Three states; see NeverReady. The constructor starts at false, and a reset is what moves
        /// it to null.
        /// </summary>
        internal Boolean? isReady;

        String interactionMode;


        public Network() {
            incomingMessages = new ThreadSafeQueue<Message>();
            outgoingMessages = new ThreadSafeQueue<RequestMessage>();
            request = new Message();

            this.requestRetries = 0;
            this.requestResponse = string.Empty;

            messageCount = null;
            this.events = new ThreadSafeQueue<NetworkEventInfo>();
            paranoid = true;

            callbacks = new Dictionary<String, NetworkEvent>();
            // Every event type is added up front with a null handler, so the dictionary reads in
            // addCallback and processCallback find the key.
            callbacks["check-in"] = null;
            callbacks["config"] = null;
            callbacks["ready"] = null;
            callbacks["tamper"] = null;
            callbacks["jam"] = null;
            callbacks["reset"] = null;
            callbacks["link_fail"] = null;
            callbacks["mux-config"] = null;
            // No reset is pending at construction; setupState asks for one at start.
            resetRequest = "none";
            isReady = false;
            isPending = false;
            // The network starts in interactive mode with no multiplexer. Both can change before
            // start.
            this.interactionMode = "interactive";
            this.multiplexerType = "none";

            // An empty handler keeps rippleConfig non-null, so updateConfig and processState can
            // call it without checking.
            this.rippleConfig += new ConfigTask((fields) => { });
            CheckOutgoingMessage += new MessageTask(validateMessage);
            RouteReceivedMessage += new MessageTask(processMessage);
            StartupState += new StartStopTask(setupState);
            UpdateState += new UpdateTask(processState);
            ShutdownState += new StartStopTask(teardownState);
            RunCallbacks += new UpdateTask(processCallback);

            defaults = new NetworkDefaults();
        } /* CONSTRUCTOR */


        bool paranoid;


        private void validateMessage(Message message) {
            // With Paranoid off, outgoing messages are not checked at all.
            if (!Paranoid)
                return;

            // Don't allow these to be sent
            if ( defaults.NetworkMessages.Contains((String)message["cmd"]))
                message.Status = "unauth";
            if ((String)message["cmd"] == "arb-rf-out") {
                // A raw RF output needs a destination, and a missing one is refused.
                if (message["dst_uid"] == null) {
                    message.Status = "unauth";
                } else if (Messages.Parser.SerialNumberFromUniqueId((UInt32)message["dst_uid"]) == 0 ||
                Messages.Parser.SerialNumberFromUniqueId((UInt32)message["dst_uid"]) == 16777215)
                    message.Status = "unauth";
            } /* if - else */

        } /* validateMessage */

        private void processMessage(Message message) {
            if (responseIsCheckin(message) && message["msg_cnt"] != null) {
                UInt32 lastMessageCount = (UInt32)message["msg_cnt"];
                if (this.messageCount.HasValue && this.messageCount < lastMessageCount && this.messageCount.HasValue)
                    this.LogSystemEvent("dropped", null, String.Format("Dropped messages! Processed {0} while gateway heard {1}!", messageCount, message["msg_cnt"]));
                this.messageCount = 0;
            } else if (this.messageCount.HasValue) {
                this.messageCount++;
            } /* if - else */

            // Only for network messages
            if (defaults.NetworkResponses.Contains((String)message["cmd"])) {
                this.incomingMessages.Enqueue(message);
                message.Status = "processed";
                DebugUtils.WriteLine( "Network", "Routing network message: {0}", message );
            } /* if */
        } /* processMessage */


    } /* Network */
} /* Zenvatec.EchoStream.Framework.Networks */
