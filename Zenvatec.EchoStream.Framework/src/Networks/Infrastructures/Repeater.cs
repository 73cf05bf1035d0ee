/*
 * Manages a family of radio repeater end points attached to a network. Static factories pick a
 * concrete subclass from a kind string or from saved state, and the constructor wires the
 * inherited end-point-change, request-failure, startup and shutdown events to private handlers.
 * While started, the network drives the repeater through four subscribed tasks: routing received
 * messages, rippling gateway config, processing one queued message per tick against the pending
 * request, and dispatching one queued event per tick to per-type callbacks. Per-device status
 * objects (keyed by unique id) and shared common config values (keyed by option name) live
 * together in the inherited data map. Subclasses supply request sending and message classification
 * through virtual hooks that default to doing nothing or returning false.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Zenvatec.EchoStream.Framework.EndPoints;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks.Infrastructures
{
    /// <summary>
    /// Abstract base for repeater kinds; every object CreateByKind returns is one of the concrete
    /// subclasses named there.
    /// </summary>
    public abstract class Repeater : Infrastructure
    {
        public Repeater()
            : base()
        {
            // defaults lists the config option, status field and gateway option names; notify
            // fills events and processCallback drains it.
            defaults = new RepeaterDefaults();
            events = new ThreadSafeQueue<RepeaterEventInfo>();
            callbacks = new Dictionary<string, RepeaterEvent>();
            // Every event type gets a null entry up front. processCallback can then index
            // callbacks[type] without a KeyNotFoundException, and addCallback's += can combine
            // onto null; an event of a type not listed here would throw at lookup.
            callbacks["add"] = null;
            callbacks["check-in"] = null;
            callbacks["config"] = null;
            callbacks["jam"] = null;
            callbacks["low_bat"] = null;
            callbacks["no_ac"] = null;
            callbacks["ready"] = null;
            callbacks["remove"] = null;
            callbacks["reset"] = null;
            callbacks["tamper"] = null;
            // These handlers fire from the base class: end point add/remove results, request
            // timeouts or failures, and network start and stop.
            EndPointsChanged += new EndPointsChange(processEndPointsChange);
            RequestFailed += new RequestFailed(notifyFail);
            StartupState += new StartStopTask(setupState);
            ShutdownState += new StartStopTask(teardownState);
        }

        /// <summary>
        /// Convenience overload with no network and no ids; the repeater is left unattached.
        /// </summary>
        public static Repeater CreateByKind(string kind)
        {
            return CreateByKind(kind, null, null);
        }

        public static Repeater CreateByKind(string kind, Network network)
        {
            return CreateByKind(kind, network, null);
        }

        /// <summary>
        /// Kind strings are matched by exact, case-sensitive string equality; any other value,
        /// including null, ends in UnknownInfrastructureKindException.
        /// </summary>
        internal static Repeater CreateByKind(string kind, Network network, IEnumerable<uint> ids)
        {
            Repeater repeater = null;
            if (kind == RepeaterNames.Kinds.Ex5040B)
            {
                repeater = new Ex5040B();
            }
            else if (kind == RepeaterNames.Kinds.FA570)
            {
                repeater = new FA570();
            }
            else if (kind == RepeaterNames.Kinds.FA5570)
            {
                repeater = new FA5570();
            }
            else if (kind == RepeaterNames.Kinds.FA5570_CONV)
            {
                repeater = new FA5570_CONV();
            }
            else if (kind == RepeaterNames.Kinds.FA5535)
            {
                repeater = new FA5535();
            }
            else if (kind == RepeaterNames.Kinds.FA5525)
            {
                repeater = new FA5525();
            }
            else
            {
                throw new UnknownInfrastructureKindException(
                    String.Format("Repeater kind '{0}' is not known!", kind));
            }
            // Network is assigned even when null, so a detached repeater can be built and attached
            // later.
            repeater.Network = network;
            if (ids != null)
            {
                // Ids are imported only when supplied; a null sequence leaves the repeater with no
                // devices.
                repeater.ImportRange(ids);
            }
            return repeater;
        }

        /// <summary>
        /// Rebuilds a repeater from saved data: the stream is loaded through AppStorage, the kind
        /// name is read from the serialized document, a matching subclass is built, and its state
        /// is imported from the same stream.
        /// </summary>
        public static Repeater CreateFromSavedState(Stream data, Network network)
        {
            Stream original;
            try
            {
                original = AppStorage.LoadStream(data);
            }
            catch (Exception e)
            {
                // Any load failure is rethrown as InvalidSavedEndPointStateException carrying only
                // the inner message, not the inner exception.
                throw new InvalidSavedEndPointStateException(
                    "Unable to load the saved state! " + e.Message);
            }
            
            string kind = XmlSerialize.ReadName(original);
            Repeater repeater = CreateByKind(kind, network);

            // ReadName has read from the stream, so it is rewound to let ImportState see the whole
            // document; this requires a seekable stream.
            original.Seek(0, SeekOrigin.Begin);
            repeater.ImportState(original);
            return repeater;
        }

        /// <summary>
        /// Authorization-checked entry point for adding one device id; it throws from
        /// CheckAuthorization before anything is added.
        /// </summary>
        public void RAdd(uint uniqueId)
        {
            AppAccess.CheckAuthorization("repeater-uids");
            Add(uniqueId);
        }

        /// <summary>
        /// Authorization-checked wrapper over ImportRange, using the same "repeater-uids"
        /// permission.
        /// </summary>
        public void RImportRange(IEnumerable<uint> ids)
        {
            AppAccess.CheckAuthorization("repeater-uids");
            ImportRange(ids);
       }

        /// <summary>
        /// Public, authorization-checked route to the internal factory overload that also imports
        /// ids.
        /// </summary>
        public static Repeater RCreateByKind(string kind, Network network, IEnumerable<uint> ids)
        {
            AppAccess.CheckAuthorization("repeater-uids");
            return CreateByKind(kind, network, ids);
        }

        /// <summary>
        /// Resets one device's status: every config option and status field is set to null, the
        /// network id is restamped from the attached network if there is one, and the device's
        /// ready entry is set to null.
        /// </summary>
        internal override void clearOtherFields(uint uniqueId, EndPointStatus status)
        {
            foreach (string key in defaults.ConfigOptions)
            {
                status[key] = null;
            }
            foreach (string key in defaults.StatusFields)
            {
                status[key] = null;
            }
            if (network != null)
            {
                status["nid"] = network["nid"];
            }
            isReadys[uniqueId] = null;
        }

        /// <summary>
        /// Resets the common cache. Config options are nulled first and gateway options copied from
        /// the network second, so an option in both lists ends up holding the network's value. This
        /// assumes network is set.
        /// </summary>
        internal override void clearOtherCache()
        {
            foreach (string key in defaults.ConfigOptions)
            {
                data[key] = null;
            }
            foreach (string key in defaults.GatewayConfigOptions)
            {
                data[key] = network[key];
            }
        }

        #region Task Run by Networks

        /// <summary>
        /// Runs on StartupState: the cache is cleared before subscribing so the first routed
        /// message or tick never sees stale values.
        /// </summary>
        private void setupState()
        {
            clearCache(null);
            network.RouteReceivedMessage += new MessageTask(processMessage);
            network.RippleConfig += new ConfigTask(rippleConfig);
            network.UpdateState += new UpdateTask(processState);
            network.RunCallbacks += new UpdateTask(processCallback);
        }

        /// <summary>
        /// Runs on ShutdownState: every known device is marked not ready, then the four network
        /// subscriptions are removed.
        /// </summary>
        private void teardownState()
        {
            // Keys are copied first because assigning through the indexer while enumerating Keys
            // can invalidate the enumerator.
            Uints ids = new Uints();
            foreach (uint uniqueId in isReadys.Keys)
            {
                ids.Add(uniqueId);
            }
            foreach (uint uniqueId in ids)
            {
                isReadys[uniqueId] = false;
            }
            // Removing with new delegate instances works because delegate equality compares target
            // and method, not instance identity.
            network.RouteReceivedMessage -= new MessageTask(processMessage);
            network.RippleConfig -= new ConfigTask(rippleConfig);
            network.UpdateState -= new UpdateTask(processState);
            network.RunCallbacks -= new UpdateTask(processCallback);
        }

        #endregion

        #region Supporting Methods

        /// <summary>
        /// Unknown ids get a fresh empty RepeaterStatus that is not stored in data, so writes to it
        /// are lost. Callers rely on its null "src_uid" to recognize an unknown device.
        /// </summary>
        internal override EndPointStatus lookupStatus(uint uniqueId)
        {
            if (!data.ContainsKey(uniqueId))
            {
                return new RepeaterStatus();
            }
            return (RepeaterStatus)data[uniqueId];
        }

        /// <summary>
        /// The copy is taken under a lock on the status object, the same lock processState holds
        /// while updating it. An empty copy, as for an unknown id, becomes null.
        /// </summary>
        internal override EndPointStatus copyStatus(uint uniqueId)
        {
            RepeaterStatus status = (RepeaterStatus)lookupStatus(uniqueId);
            RepeaterStatus copy;
            lock (status)
            {
                copy = new RepeaterStatus(status);
            }
            if (copy.Count == 0)
            {
                return null;
            }
            return copy;
        }

        /// <summary>
        /// Asks the device for a status report; unknown ids are ignored silently rather than
        /// throwing.
        /// </summary>
        public void RequestStatus(uint uniqueId, int count)
        {
            checkRunning();
            if (!data.ContainsKey(uniqueId))
            {
                return;
            }
            requestStatus(uniqueId, count);
        }

        /// <summary>
        /// Hook for subclasses; the base does nothing, so no request is queued unless overridden.
        /// </summary>
        internal virtual void requestStatus(uint? uniqueId, int count)
        {
        }

        /// <summary>
        /// Lists options whose device value is unknown or differs from the common value. For
        /// example, common chk_in_rf 60 with device value 30 or null puts "chk_in_rf" in the list.
        /// Returns null for an unknown id and throws if the device is not ready.
        /// </summary>
        public List<string> ConfigSyncd(uint uniqueId)
        {
            checkRunning();
            if (!data.ContainsKey(uniqueId))
            {
                return null;
            }
            if (!IsReady(uniqueId))
            {
                throw new InfrastructureNotReadyException(
                    String.Format("Repeater {0} is not ready, configuration is not valid!", uniqueId));
            }
            Strings configOptions = new Strings();

            RepeaterStatus status = (RepeaterStatus)data[uniqueId];
            foreach (string key in defaults.ConfigOptions)
            {
                if (status[key] == null || !status[key].Equals(data[key]))
                {
                    configOptions.Add(key);
                }
            }
            return configOptions;
        }

        /// <summary>
        /// Pushes common values to one device. Unlike ConfigSyncd, options whose device value is
        /// still unknown (null) are skipped, and only known, differing values are queued.
        /// </summary>
        public void SyncConfig(uint uniqueId)
        {
            checkRunning();
            if (!data.ContainsKey(uniqueId))
            {
                return;
            }
            if (!IsReady(uniqueId))
            {
                throw new InfrastructureNotReadyException(
                    String.Format("Repeater {0} is not ready, configuration is not valid!", uniqueId));
            }
            RepeaterStatus status = (RepeaterStatus)data[uniqueId];
            foreach (string key in defaults.ConfigOptions)
            {
                if (status[key] != null && !status[key].Equals(data[key]))
                {
                    queueUpdate(uniqueId, key, data[key]);
                }
            }
        }

        /// <summary>
        /// Validates a common config change before broadcasting it. An unrecognized key throws. A
        /// gateway-shared option must equal the network's current value exactly, so a null network
        /// value always rejects it. The update is queued with a null id, meaning all devices.
        /// </summary>
        internal override void makeUpdates(string key, Object value)
        {
            checkRunning();
            if (!defaults.ConfigOptions.Contains(key))
            {
                throw new UnknownInfrastructureConfigException(
                    String.Format("Repeater config option {0} not recognized!", key));
            }
            if (defaults.GatewayConfigOptions.Contains(key))
            {
                if (network[key] == null || !network[key].Equals(value))
                {
                    throw new InvalidInfrastructureConfigException(
                        String.Format("Can't set option {0} to value different than gateway's!", key));
                }
            }
            queueUpdate(null, key, value);
        }

        internal virtual void queueUpdate(uint? uniqueId, string key, Object value)
        {
        }

        /// <summary>
        /// Reacts to gateway config changes. Only gateway-shared options are considered. "nid" is
        /// always recopied and re-queued, even when unchanged. Other options are re-queued only
        /// when the network holds a non-null value different from the cache.
        /// </summary>
        private void rippleConfig(Strings fields)
        {
            foreach (string key in fields)
            {
                if (defaults.GatewayConfigOptions.Contains(key))
                {
                    if (key == "nid"
                        || (network[key] != null && !network[key].Equals(data[key])))
                    {
                        data[key] = network[key];
                        queueUpdate(null, key, data[key]);
                    }
                }
            }
        }

        /// <summary>
        /// Marks each field as a null placeholder. updateConfigMessage later treats a present key
        /// with a null value as "fill from the common cache".
        /// </summary>
        internal void fillMessage(Message message, Strings fields)
        {
            foreach (string key in fields)
            {
                message[key] = null;
            }
        }

        #endregion

        #region Task Run by API

        /// <summary>
        /// Filters network traffic: repeater reports from this repeater's own devices in its market
        /// are queued for processState and marked processed. Independently, while registering, a
        /// reset indication marks a new device to add.
        /// </summary>
        private void processMessage(Message message)
        {
            if (!isRfIncomingMessage(message))
            {
                return;
            }
            DebugUtils.WriteLine("Repeater", "Repeater routing message: {0}", message);
            if ((string)message["cmd"] == "arb-rf-in"
                && marketId == (string)message["src_market"]
                && messageClass == (string)message["msg_class"]
                && "rptr-rpt" == (string)message["maintenance"]
                && uniqueIds.Contains((uint)message["src_uid"]))
            {
                incomingMessages.Enqueue(message);
                message.Status = "processed";
            }
            // src_uid is unboxed for every incoming RF message, not only the queued ones.
            uint uniqueId = (uint)message["src_uid"];
            bool isNewRepeater = false;
            // Registration in this repeater's market recognizes two reset signals: a "sec-rf"
            // product message with reset set, or a "network" class message with "reset"
            // maintenance.
            if (IsRegistering && marketId == (string)message["src_market"])
            {
                if ((string)message["cmd"] == "sec-rf")
                {
                    if (isRfIncomingProductMessage(message))
                    {
                        // reset is read as bool?, so a missing value counts as false rather than
                        // throwing.
                        bool? reset = (bool?)message["reset"];
                        if (reset == true)
                        {
                            isNewRepeater = true;
                        }
                    }
                }
                if ("network" == (string)message["msg_class"])
                {
                    if ("reset" == (string)message["maintenance"])
                    {
                        isNewRepeater = true;
                    }
                }
            }
            // The "fa403-rf" path checks only IsRegistering, with no market comparison.
            if (IsRegistering && (string)message["cmd"] == "fa403-rf")
            {
                if (isRfIncomingProductMessage(message))
                {
                    bool? reset = (bool?)message["reset"];
                    if (reset == true)
                    {
                        isNewRepeater = true;
                    }
                }
            }
            // One detection queues the add and ends registration, so a single registration session
            // adds at most one device through this route.
            if (isNewRepeater)
            {
                endPointsToChange.Enqueue(new EndPointChange(uniqueId, message, "add"));
                CancelRegistration();
            }
        }

        /// <summary>
        /// Classification hooks for subclasses. With the base defaults, processState never treats a
        /// message as a check-in or report, and requests are never seen as reports or network id
        /// configs.
        /// </summary>
        protected virtual bool responseIsCheckin(Message response)
        {
            return false;
        }

        protected virtual bool responseIsReport(Message response)
        {
            return false;
        }

        protected virtual bool requestIsReport()
        {
            return false;
        }

        /// <summary>
        /// Gates first-time readiness: a never-ready device becomes ready only after a report
        /// request completes and this returns true.
        /// </summary>
        protected virtual bool reportsAreComplete()
        {
        	return false;
        }

        /// <summary>
        /// True marks the pending request as a network id change, which notifyFail and processState
        /// handle apart from ordinary config.
        /// </summary>
        protected virtual bool requestIsNetworkIdConfig()
        {
            return false;
        }

        /// <summary>
        /// Raises an event only when a previous value was known and differs. For example, old 30
        /// and new 60 notify; old null and new 60 do not; old 60 and new 60 do not. On failure it
        /// reports the rejected value the same way.
        /// </summary>
        private void checkNotify(string type, bool success, uint uniqueId, string field, Object newValue, Object oldValue, string comment)
        {
            if (oldValue != null && !oldValue.Equals(newValue))
            {
                notify(type, success, uniqueId, field, comment);
            }
        }

        /// <summary>
        /// Applies or reports a config result in three phases: scalar options from the message,
        /// then the market id list, then recomputation of the common cache for changed non-gateway
        /// options. When success is false, status is left untouched and only failure notifications
        /// are raised.
        /// </summary>
        private void updateConfig(RepeaterStatus status, Message message, bool success, string comment)
        {
            Strings configOptionNames = new Strings();
            uint uniqueId = (uint)status["src_uid"];
            foreach (string key in defaults.ConfigOptions)
            {
                // "mids" is skipped here because it is assembled from the indexed scr_N_market
                // fields below.
                if (key == "mids")
                {
                    continue;
                }
                Object newValue = message[key];
                if (newValue != null)
                {
                    Object oldValue = status[key];
                    if (success)
                    {
                        status[key] = newValue;
                        configOptionNames.Add(key);
                    }
                    checkNotify("config", success, uniqueId, key, newValue, oldValue, comment);
                }
            }
            Strings marketIds = new Strings();
            for (int index = 0; index < defaults.MarketIdCount; index++)
            {
                Object newValue = message[String.Format("scr_{0}_market", index)];
                if (newValue != null)
                {
                    marketIds.Add((string)newValue);
                }
            }
            // A partial list is ignored. With MarketIdCount 4 and only three scr_N_market values
            // present, "mids" is neither updated nor notified.
            if (marketIds.Count == defaults.MarketIdCount)
            {
                Strings oldValue = (Strings)status["mids"];
                if (success)
                {
                    status["mids"] = marketIds;
                    configOptionNames.Add("mids");
                }
                checkNotify("config", success, uniqueId, "mids", marketIds, oldValue, comment);
            }
            // Gateway options are excluded because their common value is dictated by the network,
            // not voted on.
            foreach (string key in configOptionNames)
            {
                if (!defaults.GatewayConfigOptions.Contains(key))
                {
                    if (data[key] == null || !data[key].Equals(status[key]))
                    {
                        // Majority vote across devices: with device values 30, 30 and 60 the
                        // common value becomes 30. Because the comparison is strict, a tie keeps
                        // whichever value the dictionary enumerated first.
                        Dictionary<object, int> optionCounts = new Dictionary<object, int>();
                        // uniqueIds is locked so device membership cannot change during the tally.
                        lock (uniqueIds)
                        {
                            foreach (uint id in uniqueIds)
                            {
                                Object option = ((EndPointStatus)data[id])[key];
                                if (option != null)
                                {
                                    if (optionCounts.ContainsKey(option))
                                    {
                                        optionCounts[option]++;
                                    }
                                    else
                                    {
                                        optionCounts[option] = 1;
                                    }
                                }
                            }
                        }
                        Object mostFrequent = null;
                        foreach (Object option in optionCounts.Keys)
                        {
                            if (mostFrequent == null)
                            {
                                mostFrequent = option;
                            }
                            else
                            {
                                if (optionCounts[option] > optionCounts[mostFrequent])
                                {
                                    mostFrequent = option;
                                }
                            }
                        }
                        // If no device has a value, mostFrequent stays null and the common value
                        // is cleared.
                        data[key] = mostFrequent;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares an outgoing config message. A "scr-mids" action passes through unchanged.
        /// Otherwise each null placeholder is filled from the common cache, and false is returned
        /// when a needed common value is itself unknown, so the caller aborts.
        /// </summary>
        private bool updateConfigMessage(Message message)
        {
            if ((string)message["cfg_action"] == "scr-mids")
            {
                return true;
            }
            foreach (string key in defaults.ConfigOptions)
            {
                if (message.ContainsKey(key) && message[key] == null)
                {
                    if (data[key] == null)
                    {
                        return false;
                    }
                    message[key] = data[key];
                }
            }
            return true;
        }

        /// <summary>
        /// Reports a failed request according to its kind: report requests raise a failed check-in,
        /// network id requests a failed "nid" config, and anything else goes through updateConfig
        /// as a failure.
        /// </summary>
        private void notifyFail(string comment)
        {
            if (requestIsReport())
            {
                notify("check-in", false, requestUniqueId, (string)request["cfg_action"], comment);
            }
            else if (requestIsNetworkIdConfig())
            {
                notify("config", false, requestUniqueId, "nid", comment);
            }
            else
            {
                updateConfig((RepeaterStatus)lookupStatus(requestUniqueId.Value), request, false, comment);
            }
            // A device for which neither NeverReady nor IsReady holds is already not ready, so
            // this fires only on a transition and avoids repeating the ready-false event.
            if (NeverReady(requestUniqueId.Value) || IsReady(requestUniqueId.Value))
            {
                isReadys[requestUniqueId.Value] = false;
                notify("ready", false, requestUniqueId, "timeout", comment);
            }
        }

        /// <summary>
        /// Decides whether the pending request is actually sent. Assigning an empty Message to
        /// requestSent means nothing goes out; otherwise requestSent becomes an addressed copy of
        /// the request with placeholders filled.
        /// </summary>
        internal override void prepareRequest(string field)
        {
            uint uniqueId = requestUniqueId.Value;
            RepeaterStatus status = (RepeaterStatus)lookupStatus(uniqueId);
            if (!network.IsTwoWay)
            {
                // On a one-way gateway nothing can be transmitted, so the outcome is reported with
                // success null, meaning neither success nor failure.
                string type = String.Empty;
                if (requestIsReport())
                {
                    type = "check-in";
                }
                else
                {
                    type = "config";
                }
                notify(type, null, uniqueId, field, "Gateway can not transmit!");
                DebugUtils.WriteLine("Repeater", "Gateway is one-way, can not transmit.");
                requestSent = new Message();
                // Even unsent, a report request can grant first readiness on a one-way gateway
                // when the subclass says reports are complete.
                if (NeverReady(uniqueId) && requestIsReport() && reportsAreComplete())
                {
                    isReadys[uniqueId] = true;
                    notify("ready", true, uniqueId, String.Empty, String.Empty);
                }
            }
            else
            {
                // A device that was ready once but is no longer ready gets no config.
                if (!NeverReady(uniqueId) && !IsReady(uniqueId))
                {
                    string result = "Repeater is not ready for configuration.";
                    DebugUtils.WriteLine("Repeater", result);
                    // A plain config request for a field whose device value is unknown just fails
                    // that field; report, network id and known-field requests go through
                    // notifyFail instead.
                    if (!requestIsReport() && !requestIsNetworkIdConfig() && (status[field] == null))
                    {
                        notify("config", false, uniqueId, field, result);
                    }
                    else
                    {
                        notifyFail(result);
                    }
                    requestSent = new Message();
                    return;
                }
                // An identical value short-circuits to success without sending. "nid" is excluded
                // so the network id is always resent, and an empty field names no single option.
                if (field != String.Empty && field != "nid"
                    && status[field] != null && status[field].Equals(request[field]))
                {
                    DebugUtils.WriteLine("Repeater", "Repeater configuration would be unchanged.");
                    notify("config", true, uniqueId, field, String.Empty);
                    requestSent = new Message();
                    return;
                }
                // Market ids are compared as a rebuilt list because the request carries them as
                // separate scr_N_market fields.
                if (field == "mids")
                {
                    Strings marketIds = new Strings();
                    for (int index = 0; index < defaults.MarketIdCount; index++)
                    {
                        Object marketId = request[String.Format("scr_{0}_market", index)];
                        if (marketId != null)
                        {
                            marketIds.Add((string)marketId);
                        }
                    }
                    if (marketIds.Equals(status[field]))
                    {
                        notify("config", true, uniqueId, field, String.Empty);
                        DebugUtils.WriteLine("Repeater", "Repeater configuraiton would be unchanged for market ids.");
                        requestSent = new Message();
                        return;
                    }
                }

                // A copy is sent so that filling placeholders and setting dst_uid leave the
                // original request untouched for later comparison in processState.
                requestSent = Message.CreateFromMessage(request);
                requestSent["dst_uid"] = uniqueId;
                if (!updateConfigMessage(requestSent))
                {
                    notify("config", false, uniqueId, field, "Current configuration unknown, can't update!");
                    DebugUtils.WriteLine("Repeater", "Current configuration unknown, can't update repeater.");
                    requestSent = new Message();
                    return;
                }
            }
        }

        /// <summary>
        /// Copies each reported status field into the device status, using the field name as the
        /// event type. For example, "jam" changing from false to true raises a "jam" event, which
        /// reaches the JamStatusChanged callbacks.
        /// </summary>
        private void updateStatus(RepeaterStatus status, Message message)
        {
            foreach (string key in defaults.StatusFields)
            {
                Object newValue = message[key];
                if (newValue != null)
                {
                    Object oldValue = status[key];
                    status[key] = newValue;
                    checkNotify(key, true, (uint)status["src_uid"],
                        key, newValue, oldValue, String.Empty);
                }
            }
        }

        /// <summary>
        /// On a successful add, the response clock is refreshed and the new device is sent the
        /// network's id. On a successful remove, its readiness entry is dropped. Any other action
        /// returns with no notification.
        /// </summary>
        private void processEndPointsChange(EndPointChange change, bool success, string notes)
        {
            string type = String.Empty;
            if (change.Action == "add")
            {
                type = "add";
                if (success)
                {
                    requestLastResponse = DateTime.Now;
                    queueUpdate(change.UniqueId, "nid", network["nid"]);
                }
           }
            else if (change.Action == "remove")
            {
                type = "remove";
                if (success)
                {
                    isReadys.Remove(change.UniqueId.Value);
                }
            }
            else
            {
                return;
            }
            notify(type, success, change.UniqueId, String.Empty, notes);
        }

        /// <summary>
        /// Handles at most one queued message per call and appends whether work was done, so the
        /// network can decide whether to keep ticking.
        /// </summary>
        private void processState(List<bool> isAnyWorkDone)
        {
            bool anyWorkdone = false;
            if (incomingMessages.Count > 0)
            {
                Message message = incomingMessages.Dequeue();
                DebugUtils.WriteLine("Repeater", "Processing @ {0}.{1}: {2}", DateTime.Now.Second, DateTime.Now.Millisecond, message);
                uint fromId = (uint)message["src_uid"];
                RepeaterStatus status = (RepeaterStatus)lookupStatus(fromId);
                // Only a stored status has a matching src_uid; an unknown sender gets the empty
                // status with a null id and its message is dropped.
                uint? statusId = (uint?)status["src_uid"];
                if (statusId == fromId)
                {
                    // Completely redundant copies are ignored. A stronger-signal copy updates link
                    // info but not status, so the same alarm is not notified twice.
                    MessageNames.Redundancies redundancy = evaluateMessageRedundancy(message);
                    if (redundancy != MessageNames.Redundancies.CompletelyRedundant)
                    {
                        bool success = false;
                        if (responseIsCheckin(message))
                        {
                            lock (status)
                            {
                                updateInfo(status, message);
                                if (redundancy != MessageNames.Redundancies.StrongerSignal)
                                {
                                    updateStatus(status, message);
                                }
                            }
                            notify("check-in", true, fromId, null, String.Empty);
                            // A check-in completes the pending request only if it was sent to this
                            // device and the device acknowledged it.
                            if (requestSent.Status == "waiting")
                            {
                                if (requestUniqueId == fromId && message["cfg_ack"] != null && (bool)message["cfg_ack"])
                                {
                                    if (requestIsReport())
                                    {
                                        // An acknowledged report request counts as done only when
                                        // it asked for "rpt-status".
                                        if ((string)requestSent["cfg_action"] == "rpt-status")
                                        {
                                            success = true;
                                        }
                                    }
                                    else if (requestIsNetworkIdConfig())
                                    {
                                        status["nid"] = network["nid"];
                                        notify("config", true, fromId, "nid", String.Empty);
                                        success = true;
                                    }
                                    else
                                    {
                                        lock (status)
                                        {
                                            updateConfig(status, request, true, String.Empty);
                                            success = true;
                                        }
                                    }
                                }
                            }
                            // Any acknowledged check-in refreshes the response clock, even one
                            // unrelated to the pending request.
                            if (message["cfg_ack"] != null && (bool)message["cfg_ack"])
                            {
                                requestLastResponse = DateTime.Now;
                            }
                        }
                        else if (requestIsReport())
                        {
                            if (requestSent.Status == "waiting" && requestUniqueId == fromId && responseIsReport(message))
                            {
                                // A report response completes the request only when its rpt_type
                                // matches the requested cfg_action.
                                if (message["rpt_type"] != null 
                                    && message["rpt_type"].Equals(requestSent["cfg_action"]))
                                {
                                    lock (status)
                                    {
                                        updateInfo(status, message);
                                        updateStatus(status, message);
                                        updateConfig(status, message, true, String.Empty);
                                        success = true;
                                    }
                                }
                            }
                        }
                        // Completion clears requestSent and, for a never-ready device whose
                        // reports are complete, grants readiness and notifies it.
                        if (success)
                        {
                            requestSent = new Message();
                            DebugUtils.WriteLine("Repeater", "Request is complete.");
                            if (NeverReady(fromId) && requestIsReport() && reportsAreComplete())
                            {
                                isReadys[fromId] = true;
                                notify("ready", true, fromId, String.Empty, String.Empty);
                            }
                        }
                    }
                }
                // Work is counted even when the message was discarded, because the queue did
                // shrink.
                anyWorkdone = true;
            }
            isAnyWorkDone.Add(anyWorkdone);
        }

        /// <summary>
        /// Queues an event with a snapshot copy of the device status, so later updates do not
        /// change what callbacks see. An empty type queues nothing, and uniqueId must have a value.
        /// </summary>
        internal void notify(string type, bool? success, uint? uniqueId, string field, string notes)
        {
            if (type == String.Empty)
            {
                return;
            }
            RepeaterEventInfo info = new RepeaterEventInfo();
            info["type"] = type;
            info["success"] = success;
            info["field"] = field;
            info["uid"] = uniqueId;
            info["notes"] = notes;
            RepeaterStatus status = new RepeaterStatus((RepeaterStatus)lookupStatus(uniqueId.Value));
            info["status"] = status;
            events.Enqueue(info);
        }

        /// <summary>
        /// Dispatches at most one event per call. An event with no registered handler is dropped
        /// and does not count as work.
        /// </summary>
        private void processCallback(List<bool> isAnyWorkDone)
        {
            bool anyWorkdone = false;
            if (events.Count > 0)
            {
                RepeaterEventInfo e = events.Dequeue();
                string type = (string)e["type"];
                DebugUtils.WriteLine("Repeater", "Callback for event: {0} was {1} for {2}. {3} {4}",
                    e.Type, e.Success, e.Field, e.Notes, e.Status);
                RepeaterEvent callback = callbacks[type];
                if (callback != null)
                {
                    try
                    {
                        callback(this, e);
                    }
                    catch (Exception ex)
                    {
                        // Handler exceptions go to eventExceptionOccurred, and anything that
                        // throws is swallowed so event dispatch continues.
                        try
                        {
                            eventExceptionOccurred(this, ex);
                        }
                        catch
                        {
                        }
                    }
                    anyWorkdone = true;
                }
            }
            isAnyWorkDone.Add(anyWorkdone);
        }

        #endregion

        #region Getter Methods

        /// <summary>
        /// Returns a locked copy of the device status, or null for an unknown or empty device.
        /// </summary>
        public RepeaterStatus Status(uint uniqueId)
        {
            return (RepeaterStatus)copyStatus(uniqueId);
        }

        /// <summary>
        /// Per-device getters read the stored status directly and return null until a value has
        /// been reported or configured.
        /// </summary>
        public uint? CheckInRfInterval(uint uniqueId)
        {
            return (uint?)lookupStatus(uniqueId)["chk_in_rf"];
        }

        /// <summary>
        /// Common properties read and write the shared value through the inherited option indexer
        /// rather than any device's status.
        /// </summary>
        public uint? CheckInRfIntervalCommon
        {
            get
            {
                return (uint?)this["chk_in_rf"];
            }
            set
            {
                this["chk_in_rf"] = value;
            }
        }

        /// <summary>
        /// Returns the list held in the device status, not a copy.
        /// </summary>
        public List<string> ScreeningMarketIds(uint uniqueId)
        {
            return (List<string>)lookupStatus(uniqueId)["mids"];
        }

        public List<string> ScreeningMarketIdsCommon
        {
            get
            {
                return (List<string>)this["mids"];
            }
            set
            {
                this["mids"] = value;
            }
        }

        internal uint? MinimumNetworkMaintenanceSignalLevel(uint uniqueId)
        {
            return (uint?)lookupStatus(uniqueId)["maint_min"];
        }

        internal uint? MinimumNetworkMaintenanceSignalLevelCommon
        {
            get
            {
                return (uint?)this["maint_min"];
            }
            set
            {
                this["maint_min"] = value;
            }
        }

        internal uint? MinimumSignalLevel(uint uniqueId)
        {
            return (uint?)lookupStatus(uniqueId)["sig_min"];
        }

        internal uint? MinimumSignalLevelCommon
        {
            get
            {
                return (uint?)this["sig_min"];
            }
            set
            {
                this["sig_min"] = value;
            }
        }

        internal uint? MinimumSignOnLevel(uint uniqueId)
        {
            return (uint?)lookupStatus(uniqueId)["sign_on_min"];
        }

        internal uint? MinimumSignOnLevelCommon
        {
            get
            {
                return (uint?)this["sign_on_min"];
            }
            set
            {
                this["sign_on_min"] = value;
            }
        }

        public uint? NetworkId(uint uniqueId)
        {
            return (uint?)lookupStatus(uniqueId)["nid"];
        }

        public uint? NetworkIdCommon
        {
            get
            {
                return (uint?)this["nid"];
            }
            set
            {
                this["nid"] = value;
            }
        }

        internal bool? RedundantMessageScreening(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["redun_on"];
        }

        internal bool? RedundantMessageScreeningCommon
        {
            get
            {
                return (bool?)this["redun_on"];
            }
            set
            {
                this["redun_on"] = value;
            }
        }

        internal uint? SaturationSuppressionTiming(uint uniqueId)
        {
            return (uint?)lookupStatus(uniqueId)["sat_sup_time"];
        }

        internal uint? SaturationSuppressionTimingCommon
        {
            get
            {
                return (uint?)this["sat_sup_time"];
            }
            set
            {
                this["sat_sup_time"] = value;
            }
        }

        internal bool? Survey(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["survey_on"];
        }

        internal bool? SurveyCommon
        {
            get
            {
                return (bool?)this["survey_on"];
            }
            set
            {
                this["survey_on"] = value;
            }
        }

        internal bool? Trace(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["trace_on"];
        }

        internal bool? TraceCommon
        {
            get
            {
                return (bool?)this["trace_on"];
            }
            set
            {
                this["trace_on"] = value;
            }
        }

        /// <summary>
        /// Alarm flags are null until the device has reported them through updateStatus.
        /// </summary>
        public bool? IsJammed(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["jam"];
        }

        public bool? IsTampered(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["tamper"];
        }

        public bool? IsLowBattery(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["low_bat"];
        }

        public bool? IsReset(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["reset"];
        }

        public bool? IsNoAc(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["no_ac"];
        }
        #endregion

        #region Callback Event Handling

        /// <summary>
        /// Custom accessors store handlers in the callbacks map under the same type string that
        /// updateStatus and notify use.
        /// </summary>
        public event RepeaterEvent JamStatusChanged
        {
            add
            {
                addCallback("jam", value);
            }
            remove
            {
                removeCallback("jam", value);
            }
        }

        public event RepeaterEvent NoAcStatusChanged
        {
            add
            {
                addCallback("no_ac", value);
            }
            remove
            {
                removeCallback("no_ac", value);
            }
        }

        public event RepeaterEvent LowBatteryStatusChanged
        {
            add
            {
                addCallback("low_bat", value);
            }
            remove
            {
                removeCallback("low_bat", value);
            }
        }

        public event RepeaterEvent TamperStatusChanged
        {
            add
            {
                addCallback("tamper", value);
            }
            remove
            {
                removeCallback("tamper", value);
            }
        }

        public event RepeaterEvent ResetStatusChanged
        {
            add
            {
                addCallback("reset", value);
            }
            remove
            {
                removeCallback("reset", value);
            }
        }

        public event RepeaterEvent ConfigChanged
        {
            add
            {
                addCallback("config", value);
            }
            remove
            {
                removeCallback("config", value);
            }
        }

        public event RepeaterEvent ReadyChanged
        {
            add
            {
                addCallback("ready", value);
            }
            remove
            {
                removeCallback("ready", value);
            }
        }

        public event RepeaterEvent CheckedIn
        {
            add
            {
                addCallback("check-in", value);
            }
            remove
            {
                removeCallback("check-in", value);
            }
        }

        public event RepeaterEvent AddedEndPoint
        {
            add
            {
                addCallback("add", value);
            }
            remove
            {
                removeCallback("add", value);
            }
        }

        public event RepeaterEvent RemovedEndPoint
        {
            add
            {
                addCallback("remove", value);
            }
            remove
            {
                removeCallback("remove", value);
            }
        }

        /// <summary>
        /// Handlers are combined under a lock; += onto the seeded null entry simply stores the
        /// first handler.
        /// </summary>
        private void addCallback(string type, RepeaterEvent callback)
        {
            lock (callbacks)
            {
                callbacks[type] += callback;
            }
        }

        /// <summary>
        /// Removing the last handler leaves the entry null, which processCallback treats as no
        /// handler.
        /// </summary>
        private void removeCallback(string type, RepeaterEvent callback)
        {
            lock (callbacks)
            {
                callbacks[type] -= callback;
            }
        }

        #endregion

        /// <summary>
        /// defaults supplies the option lists that every clear, sync and update loop iterates.
        /// </summary>
        internal RepeaterDefaults defaults;
        /// <summary>
        /// Producer side is notify; consumer side is processCallback on the network's tick.
        /// </summary>
        internal ThreadSafeQueue<RepeaterEventInfo> events;
        /// <summary>
        /// Keyed by event type; entries are seeded in the constructor, so lookups of seeded types
        /// never miss.
        /// </summary>
        private Dictionary<string, RepeaterEvent> callbacks;
    }
}
