using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
    #region Abstract Class Environmental

    /// <summary>Represents a Zenvatec Environmental endpoint.</summary>
    /// <remarks>Four types of endpoints inherit from this class: Ex1710, Ex1721, Ex1722, and Ex1723. </remarks>
    public abstract class Environmental : EndPoint
    {
        #region Public

        /// <summary>Bulk register a list of unique identifiers to indicate endpoints in the network.</summary>
        /// <param name="ids">This parameter is a instance of an IEnumerable of type unit.</param>
        public void ImportRange(IEnumerable<uint> ids)
        {
            // Call the base method. 
            // This needs to be getting called in the class because this method is public.
            base.ImportRange(ids);
        }

        /// <summary>Adds a Environmental endpoint.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer to add the endpoint by its unique id.</param>
        public void Add(uint uniqueId)
        {
            // Call the base method. 
            // This needs to be getting called in the class because this method is public.
            base.Add(uniqueId);
        }

        /// <summary>Gets the last-known status of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns an EnvironmentalStatus instance.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public EnvironmentalStatus Status(uint uniqueId)
        {
            // Returns null when no status has been recorded, so callers must test before reading
            // properties.
            return (EnvironmentalStatus)copyStatus(uniqueId);
        }

        /// <summary>Gets the last-known internal temperature of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns a value of type nullable float and holds the current sensor value temp_int.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public float? TemperatureInternal(uint uniqueId)
        {
            // A missing field reads as null, which this cast passes through. Only a value of
            // another type would make the cast throw.
            return (float?)lookupStatus(uniqueId)["temp_int"];
        }

        /// <summary>Gets the last-known external temperature of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns a value of type nullable float and holds the current sensor value temp_ext.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public float? TemperatureExternal(uint uniqueId)
        {
            return (float?)lookupStatus(uniqueId)["temp_ext"];
        }

        /// <summary>Gets the last-known internal humidity of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns a value of type nullable float and holds the current sensor value hum_int.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public float? HumidityInternal(uint uniqueId)
        {
            return (float?)lookupStatus(uniqueId)["hum_int"];
        }

        /// <summary>Gets the last-known external humidity of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns a value of type nullable float and holds the current sensor value hum_ext.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public float? HumidityExternal(uint uniqueId)
        {
            return (float?)lookupStatus(uniqueId)["hum_ext"];
        }

        /// <summary>Gets the has_temp_int_changed value of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns a value of type nullable bool.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public bool? HasTemperatureInternalChanged(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["delta_temp_int"];
        }

        /// <summary>Gets the has_temp_ext_changed value of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns a value of type nullable bool.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public bool? HasTemperatureExternalChanged(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["delta_temp_ext"];
        }

        /// <summary>Gets the has_hum_int_changed value of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns a value of type nullable bool.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public bool? HasHumidityInternalChanged(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["delta_hum_int"];
        }

        /// <summary>Gets the has_hum_ext_changed value of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns a value of type nullable bool.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public bool? HasHumidityExternalChanged(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["delta_hum_ext"];
        }

        /// <summary>Gets the low_bat value of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns a value of type nullable bool.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public bool? IsLowBattery(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["low_bat"];
        }

        /// <summary>Gets the reset value of a Environmental endpoint by its unique identifier.</summary>
        /// <param name="uniqueId">This parameter is an unsigned integer.</param>
        /// <returns>Returns a value of type nullable bool.</returns>
        /// <remarks>Calling this method can cause an exception to be thrown if the state of this endpoint is unknown.</remarks>
        public bool? IsReset(uint uniqueId)
        {
            return (bool?)lookupStatus(uniqueId)["reset"];
        }
        #endregion




        #region Events

        /// <summary>Indicates a Environmental endpoint's internal temperature has changed.</summary>
        public event EnvironmentalEvent TemperatureInternalHasChanged
        {
            add { addCallback("delta_temp_int", value); }
            remove { removeCallback("delta_temp_int", value); }
        }

        /// <summary>Indicates a Environmental endpoint's external temperature has changed.</summary>
        public event EnvironmentalEvent TemperatureExternalHasChanged
        {
            add { addCallback("delta_temp_ext", value); }
            remove { removeCallback("delta_temp_ext", value); }
        }

        /// <summary>Indicates a Environmental endpoint's internal humidity has changed.</summary>
        public event EnvironmentalEvent HumidityInternalHasChanged
        {
            add { addCallback("delta_hum_int", value); }
            remove { removeCallback("delta_hum_int", value); }
        }

        /// <summary>Indicates a Environmental endpoint's external humidity has changed.</summary>
        public event EnvironmentalEvent HumidityExternalHasChanged
        {
            add { addCallback("delta_hum_ext", value); }
            remove { removeCallback("delta_hum_ext", value); }
        }

        /// <summary>Indicates a Environmental endpoint's low battery has changed.</summary>
        public event EnvironmentalEvent LowBatteryStatusChanged
        {
            add { addCallback("low_bat", value); }
            remove { removeCallback("low_bat", value); }
        }

        /// <summary>Indicates a Environmental endpoint's reset has changed.</summary>
        public event EnvironmentalEvent ResetStatusChanged
        {
            add { addCallback("reset", value); }
            remove { removeCallback("reset", value); }
        }

        /// <summary>Indicates a Environmental endpoint checked-in.</summary>
        public event EnvironmentalEvent CheckedIn
        {
            add { addCallback("check-in", value); }
            remove { removeCallback("check-in", value); }
        }

        /// <summary>Indicates a Environmental endpoint acknowledged the Add command.</summary>
        public event EnvironmentalEvent AddedEndPoint
        {
            add { addCallback("add", value); }
            remove { removeCallback("add", value); }
        }

        /// <summary>Indicates a Environmental endpoint acknowledged the Remove command.</summary>
        public event EnvironmentalEvent RemovedEndPoint
        {
            add { addCallback("remove", value); }
            remove { removeCallback("remove", value); }
        }
        #endregion

        #region Constructors

        /// <summary>Constructor to combine endpoint processes overriding base classes for network processes.</summary>
        /// <remarks>This constructor is called when the endpoint subkinds call this base class constructor.</remarks>
        public Environmental()
        {
            // Create our property instances.
            defaults = new EnvironmentalDefaults();
            // Events are queued by notify and drained on the callback pass, which may run on
            // another thread, hence the thread-safe queue.
            events = new ThreadSafeQueue<EnvironmentalEventInfo>();
            callbacks = new Dictionary<string, EnvironmentalEvent>();

            // Setup our callbacks.
            {
                // Every event type is seeded as a key with no handler, so the indexer reads in
                // addCallback and processCallback never miss a key.
                callbacks["check-in"] = null;
                callbacks["delta_hum_int"] = null;
                callbacks["delta_hum_ext"] = null;
                callbacks["delta_temp_ext"] = null;
                callbacks["delta_temp_int"] = null;
                callbacks["low_bat"] = null;
                callbacks["reset"] = null;
                callbacks["add"] = null;
                callbacks["remove"] = null;
            }

            // Wire up our state callbacks.
            {
                // These hooks attach this endpoint to the network only when the base class starts
                // it, and detach it on shutdown.
                EndPointsChanged += new EndPointsChange(processEndPointsChange);
                StartupState += new StartStopTask(setupState);
                ShutdownState += new StartStopTask(teardownState);
            }
        }
        #endregion

        #region Static

        /// <summary>Creates an EndPoint object based on the kind passed.</summary>
        /// <param name="kind">This parameter is the class name of the endpoint that is wanted.</param>
        public static Environmental CreateByKind(string kind)
        {
            // Creates an endpoint with no network and no imported identifiers.
            return CreateByKind(kind, null, null);
        }

        /// <summary>Creates an EndPoint object based on the kind passed.</summary>
        /// <param name="kind">This parameter is the class name of the endpoint that is wanted.</param>
        /// <param name="network">This parameter is the network that this endpoint will be on.</param>
        public static Environmental CreateByKind(string kind, Network network)
        {
            return CreateByKind(kind, network, null);
        }

        /// <summary>Creates an EndPoint object based on the kind passed.</summary>
        /// <param name="kind">This parameter is the class name of the endpoint that is wanted.</param>
        /// <param name="network">This parameter is the network that this endpoint will be on.</param>
        /// <param name="ids">This parameter contains the unique identifiers of any endpoints to be created at startup.</param>
        public static Environmental CreateByKind(string kind, Network network, IEnumerable<uint> ids)
        {
            // Network may be null when called from the shorter overloads, and the endpoint is then
            // created without one.
            Environmental result = null;
            
            // Does the string passed equal a Environmental sub-kind?
            // Assign it to our result if so. If not, throw an exception.
            if (kind == EnvironmentalNames.Kinds.Ex1710) { result = new Ex1710(); }
            else if (kind == EnvironmentalNames.Kinds.Ex1721) { result = new Ex1721(); }
            else if (kind == EnvironmentalNames.Kinds.Ex1722) { result = new Ex1722(); }
            else if (kind == EnvironmentalNames.Kinds.Ex1723) { result = new Ex1723(); }
            else { throw new UnknownEndPointKindException(string.Format("Environmental endpoint kind '{0}' is not known!", kind)); }
            
            // Setup our object's network.
            result.Network = network;

            // See if there are any endpoints to import. If so, import them.
            if (ids != null) { result.ImportRange(ids); }

            // Return our result.
            return result;
        }

        /// <summary>Attempts to create an EndPoint from the specified state.</summary>
        /// <param name="data">This parameter is the saved state to be imported.</param>
        /// <param name="network">This parameter is the network that this endpoint will be on.</param>
        public static Environmental CreateFromSavedState(Stream data, Network network)
        {
            // Try to load the saved state.
            Stream buffer;
            // Any load failure is rewrapped so callers only need to catch one exception type for
            // bad saved data. The original message is kept in the text.
            try { buffer = AppStorage.LoadStream(data); }
            catch (Exception ex) { throw new InvalidSavedEndPointStateException("Unable to load the saved state! " + ex.Message); }

            // Pull out the saved kind and create the actual endpoint with it.
            // This is a kludge, but the stream will always fail if the data is invalid.
            string kind = XmlSerialize.ReadName(buffer);
            // An unrecognised saved kind makes CreateByKind throw UnknownEndPointKindException
            // from here, not InvalidSavedEndPointStateException.
            Environmental result = CreateByKind(kind, network);

            // Reset our stream position and import the state.
            buffer.Seek(0, SeekOrigin.Begin);
            result.ImportState(buffer);

            // Return our result.
            return result;
        }
        #endregion

        /// <summary>Holds the defaults for the class for this instance.</summary>
        internal EnvironmentalDefaults defaults;

        #region Internal classes and methods
        /// <summary>This field is used to hold events to notify.</summary>
        internal ThreadSafeQueue<EnvironmentalEventInfo> events;

        /// <summary>The field used to hold callbacks for certain events.</summary>
        private Dictionary<string, EnvironmentalEvent> callbacks;

        /// <summary>Clear the other fields in our status.</summary>
        internal override void clearOtherFields(uint uniqueId, EndPointStatus status)
        {
            // Clear the status fields that belong to us.
            foreach (string s in defaults.StatusFields) { status[s] = null; }
        }

        /// <summary>Setup the state of this endpoint.</summary>
        private void setupState()
        {
            // Incoming raw messages, state updates and callbacks are three separate network
            // passes. Messages are parsed first, state is applied next, and events are delivered
            // last.
            network.RouteReceivedMessage += new MessageTask(processMessage);
            network.UpdateState += new UpdateTask(processState);
            network.RunCallbacks += new UpdateTask(processCallback);
        }

        /// <summary>Tear down the state of this endpoint.</summary>
        private void teardownState()
        {
            // Unsubscribing with a new delegate works because delegates compare equal by target
            // and method, so this removes the handlers added in setupState.
            network.RouteReceivedMessage -= new MessageTask(processMessage);
            network.UpdateState -= new UpdateTask(processState);
            network.RunCallbacks -= new UpdateTask(processCallback);
        }

        /// <summary>Find the status of an endpoint by its unique identifier.</summary>
        internal override EndPointStatus lookupStatus(uint uniqueId)
        {
            // If the dictionary does not contain it, just return a new object. Otherwise, return the object.
            if (!data.ContainsKey(uniqueId)) { return new EnvironmentalStatus(); }
            return (EnvironmentalStatus)data[uniqueId];
        }

        /// <summary>Copy an endpoint status from the last-known by its unique identifier.</summary>
        internal override EndPointStatus copyStatus(uint uniqueId)
        {
            // Lookup and copy the content of the status. If the count is zero, there is no useful content.
            EnvironmentalStatus original = (EnvironmentalStatus)lookupStatus(uniqueId);
            EnvironmentalStatus result;
            // Copying under the same lock that processState holds while writing keeps the copy
            // from mixing old and new fields.
            lock (original) { result = new EnvironmentalStatus(original); }
            // An empty copy means nothing has been reported for this identifier yet, so callers
            // get null rather than an empty status.
            if (result.Count == 0) { return null; }
            else { return result; }
        }

        /// <summary>Copy the options interesting to an application from a message by its unique identifier.</summary>
        internal EnvironmentalOptions copyOptions(uint uniqueId, Message message)
        {
            // Options always include the source identifier and serial number. Each option field is
            // copied straight from the message and is null when the message lacks it.
            EnvironmentalOptions result = new EnvironmentalOptions();

            // Populate the immediate, known fields.
            result["src_uid"] = uniqueId;
            // The serial number is derived from the unique identifier, not read from the message.
            result["src_ser_num"] = Parser.SerialNumberFromUniqueId(uniqueId);

            // Notice we use the message and not the options. This is intentional.
            foreach (string k in defaults.OptionFields) { result[k] = message[k]; }

            // Return our result.
            return result;
        }
        #endregion
        #region Events and Callbacks
        /// <summary>Processes the messages received from the network.</summary>
        private void processMessage(Message message)
        {
            // Only process RF incoming messages from this radio.
            if (!isRfIncomingMessage(message)) { return; }
            // Only RF incoming messages reach this point, and each of them is expected to carry
            // src_uid.
            uint uniqueId = (uint)message["src_uid"];
            
            // If we are registering, process Environmental product messages.
            // If we find a reset, add the endpoint.
            if (IsRegistering && isRfIncomingProductMessage(message))
            {
                bool? reset = (bool?)message["reset"];
                // The reset flag is the registration trigger. Only a message reporting a reset
                // queues an add, and registration is cancelled right away, so at most one endpoint
                // joins per registration window. GetValueOrDefault already returns false for a
                // missing value, so the HasValue test never changes the result.
                if (reset.GetValueOrDefault() && reset.HasValue)
                {
                    endPointsToChange.Enqueue(new EndPointChange(uniqueId, message, "add"));
                    // Cancelling here stops later reset messages from other devices in the same
                    // window from queuing more adds.
                    CancelRegistration();
                }
            }
        }

        /// <summary>Update an endpoint's status from a given message.</summary>
        internal void updateSensors(EnvironmentalStatus status, Message message)
        {
            // Check each field in the message. If the field exists, overwrite the last-known current value.
            foreach (string s in defaults.Sensors) { status[s] = message[s]; }
        }
        
        /// <summary>Update an endpoint's status from a given message.</summary>
        private void updateStatus(EnvironmentalStatus status, Message message)
        {
            object currentValue;
            object updateValue;

            // Check each field in the message. If the field exists, overwrite the last-known current value.
            foreach (string s in defaults.StatusFields)
            {
                updateValue = message[s];
                if (updateValue != null)
                {
                    currentValue = status[s];
                    // The old value must be read before this overwrite, or the change test below
                    // would always compare the value with itself.
                    status[s] = updateValue;
                    if (defaults.TransitoryStatusFields.Contains(s))
                    {
                        // Transitory fields such as delta_temp_int or reset raise their event
                        // every time a message carries them as true, even if the stored value was
                        // already true. A false value updates the status silently.
                        if ((bool)updateValue) { notify(s, true, (uint?)status["src_uid"], s, string.Empty, null); }
                    }
                    else
                    {
                        // Persistent fields such as low_bat only notify on a real change from a
                        // known value. The first value ever seen (current null) is stored without
                        // an event. For example, null then true gives no event, but true then
                        // false gives one.
                        if (currentValue != null && !currentValue.Equals(updateValue)) { notify(s, true, (uint?)status["src_uid"], s, string.Empty, null); }
                    }
                }
            }
        }

        /// <summary>Process a request to change the endpoints that are in or that should be in the network.</summary>
        private void processEndPointsChange(EndPointChange change, bool success, string notes)
        {
            // Figure out our action string.
            string action = string.Empty;
            // Only add and remove changes raise events. Any other action is ignored here.
            if (change.Action == "add") { action = "add"; }
            else if (change.Action == "remove") { action = "remove"; }
            else { return; }

            // Copy the options forward if the message has options.
            EnvironmentalOptions options = null;
            if (change.Message != null)
            {
                bool? hasOptions = (bool?)change.Message["options_here"];
                // Options are attached only when the message says a payload is present. Changes
                // without a message, such as removals, carry none.
                if (hasOptions.GetValueOrDefault() && hasOptions.HasValue) { options = copyOptions(change.UniqueId.Value, change.Message); }
            }

            // Notify the event.
            notify(action, success, change.UniqueId, string.Empty, notes, options);
        }

        /// <summary>Process an updated state in the network.</summary>
        /// <param name="isAnyWorkDone">Return if this item found anything to process.</param>
        private void processState(List<bool> isAnyWorkDone)
        {
            bool useful = false;

            // Import any messages we received.
            if (incomingMessages.Count > 0)
            {
                // Dequeue my message and find my status.
                Message message = incomingMessages.Dequeue();
                uint uniqueId = (uint)message["src_uid"];
                EnvironmentalStatus status = (EnvironmentalStatus)lookupStatus(uniqueId);

                // Assert the unique identifier exists.
                // If not, just drop it on the floor.
                if ((uint?)status["src_uid"] == uniqueId)
                {
                    MessageNames.Redundancies redundancy = evaluateMessageRedundancy(message);
                    if (redundancy != MessageNames.Redundancies.CompletelyRedundant)
                    {
                        // Lock the status and write to it.
                        lock (status)
                        {
                            // Update our details.
                            updateInfo(status, message);
                            // A message judged only a stronger copy of one already handled
                            // refreshes the info fields but leaves sensors and status alone, so
                            // change events are not raised twice for one transmission.
                            if (redundancy != MessageNames.Redundancies.StrongerSignal)
                            {
                                updateSensors(status, message);
                                // Sensors are written before the status fields, so any change
                                // event queued from updateStatus snapshots the new readings.
                                updateStatus(status, message);
                            }
                        }

                        // Check for additional payload.
                        bool? hasOptions = (bool?)message["options_here"];
                        EnvironmentalOptions options = null;
                        if (hasOptions.GetValueOrDefault() && hasOptions.HasValue) { options = copyOptions(uniqueId, message); }
                        // A check-in is raised for every message that is not completely redundant,
                        // including stronger-signal duplicates, and carries the option payload
                        // only when options_here is true.
                        notify("check-in", true, uniqueId, null, string.Empty, options);
                    }
                }
                // The pass counts as work whenever a message was dequeued, even if it was dropped,
                // so the caller keeps looping until the incoming queue is drained.
                useful = true;
            }
            // Exactly one entry is added per pass. The caller reads this list to decide whether
            // another round is needed.
            isAnyWorkDone.Add(useful);
        }

        /// <summary>Notifies the user of an event type with additional data.</summary>
        internal void notify(string type, bool? success, uint? uniqueId, string field, string notes, EnvironmentalOptions options)
        {
            // Events with an empty type are discarded before anything is queued.
            if (type == string.Empty) { return; }

            // Enqueue our event.
            EnvironmentalEventInfo e = new EnvironmentalEventInfo();
            e["type"] = type;
            e["success"] = success;
            e["field"] = field;
            e["uid"] = uniqueId;
            e["notes"] = notes;
            e["options"] = options;
            // The event carries a copy of the status taken now, so handlers run later by
            // processCallback see the state at the moment of the event, not later updates.
            // uniqueId must be non-null here or .Value throws.
            EnvironmentalStatus status = new EnvironmentalStatus((EnvironmentalStatus)lookupStatus(uniqueId.Value));
            e["status"] = status;
            events.Enqueue(e);
        }

        /// <summary>Process an updated state in the network.</summary>
        /// <param name="isAnyWorkDone">Return if this item found anything to process.</param>
        private void processCallback(List<bool> isAnyWorkDone)
        {
            bool useful = false;

            // Only one event is handled per pass, to spread callbacks across network update
            // rounds.
            if (events.Count > 0)
            {
                // Dequeue our event and process it.
                EnvironmentalEventInfo ev = events.Dequeue();
                string type = (string)ev["type"];
                DebugUtils.WriteLine("Environmental", "Callback for event: {0} was {1} for {2}. {3} {4}", ev.Type, ev.Success, ev.Field, ev.Notes, ev.Status);
                // The indexer throws for unknown keys. Every type passed to notify must be one of
                // the keys seeded in the constructor.
                EnvironmentalEvent callback = callbacks[type];
                if (callback != null)
                {
                    // Handlers run on the callback pass, not on the thread that parsed the
                    // message, one queued event per pass.
                    try { callback(this, ev); }
                    catch (Exception ex) { try { eventExceptionOccurred(this, ex); } catch { } }
                    // Work is only counted when a handler existed. An event with no subscribers is
                    // dequeued and dropped without marking the pass useful.
                    useful = true;
                }
            }
            isAnyWorkDone.Add(useful);
        }

        /// <summary>This method handles adding a callback.</summary>
        private void addCallback(string type, EnvironmentalEvent callback)
        {
            lock (callbacks)
            {
                // Delegate.Combine treats the seeded null as empty and returns the new handler
                // alone. The lock keeps concurrent subscribes from losing one another's
                // read-modify-write.
                callbacks[type] = (EnvironmentalEvent)Delegate.Combine(callbacks[type], callback);
            }
        }

        /// <summary>This method handles removing a callback.</summary>
        private void removeCallback(string type, EnvironmentalEvent callback)
        {
            lock (callbacks)
            {
                // Delegate.Remove returns null when the last handler goes, which processCallback
                // treats as no subscribers.
                callbacks[type] = (EnvironmentalEvent)Delegate.Remove(callbacks[type], callback);
            }
        }
        #endregion
    }
    #endregion

    #region Subkind classes
    /// <summary>This class represents an Ex1710 sub-kind of Environmental.</summary>
    public class Ex1710 : Environmental
    {
        /// <summary>The default constructor.</summary>
        public Ex1710()
            : base()
        {
            // Setup our defaults and details
            defaults = new Ex1710Defaults();
            // updateProduct must run after the sub-kind defaults replace the base defaults set in
            // the Environmental constructor, or the product details would come from the generic
            // defaults.
            updateProduct(defaults);
        }
    }

    /// <summary>This class represents an Ex1721 sub-kind of Environmental.</summary>
    public class Ex1721 : Environmental
    {
        /// <summary>The default constructor.</summary>
        public Ex1721()
            : base()
        {
            // Setup our defaults and details.
            defaults = new Ex1721Defaults();
            updateProduct(defaults);
        }
    }

    /// <summary>This class represents an Ex1722 sub-kind of Environmental.</summary>
    public class Ex1722 : Environmental
    {
        /// <summary>The default constructor.</summary>
        public Ex1722()
            : base()
        {
            // Setup our defaults and details
            defaults = new Ex1722Defaults();
            updateProduct(defaults);
        }
    }

    /// <summary>This class represents an Ex1723 sub-kind of Environmental.</summary>
    public class Ex1723 : Environmental
    {
        /// <summary>The default constructor.</summary>
        public Ex1723()
            : base()
        {
            // Setup our defaults and details.
            defaults = new Ex1723Defaults();
            updateProduct(defaults);
        }
    }
    #endregion

    #region Default classes
    /// <summary>
    /// Holds the field lists that drive parsing. Sensors are copied on every update, status fields
    /// are compared and may raise events, transitory status fields notify whenever true, and option
    /// fields are copied into check-in payloads.
    /// </summary>
    internal class EnvironmentalDefaults : EndPointDefaults
    {
        /// <summary>Gets the sensors for our Environmental type.</summary>
        public Strings Sensors { get { return sensors; } }
        /// <summary>Gets the status fields for our Environmental type.</summary>
        public Strings StatusFields { get { return statusFields; } }
        /// <summary>Gets the transistory status fields for our Environmental type.</summary>
        public Strings TransitoryStatusFields { get { return transitoryStatusFields; } }
        /// <summary>Gets the option fields for our Environmental type.</summary>
        public Strings OptionFields { get { return optionFields; } }

        /// <summary>Internal use property that holds our sensors.</summary>
        protected Strings sensors = new Strings();
        /// <summary>Internal use property that holds our status fields.</summary>
        protected Strings statusFields = new Strings();
        /// <summary>Internal use property that holds our transistory status fields.</summary>
        protected Strings transitoryStatusFields = new Strings();
        /// <summary>Internal use property that holds our option fields.</summary>
        protected Strings optionFields = new Strings();

        /// <summary>The default constructor.</summary>
        public EnvironmentalDefaults()
        {
            marketId = "environ";
            messageClass = "environ";
            // low_bat and reset are shared by every sub-kind, and each sub-kind appends its own
            // transitory delta fields after them.
            statusFields.AddRange(new string[] { "low_bat", "reset" });
        }
    }

    /// <summary>Internal use class to track default and kind information.</summary>
    internal sealed class Ex1710Defaults : EnvironmentalDefaults
    {
        /// <summary>The default Ex1710 type.</summary>
        public Ex1710Defaults()
            : base()
        {
            productModelNumber = "Ex1710";
            sensors.AddRange(new string[] { "temp_int" });
            transitoryStatusFields.AddRange(new string[] { "delta_temp_int" });
            // Transitory fields are also status fields, so they are stored and cleared like the
            // rest, while still following the notify-on-true rule in updateStatus.
            statusFields.AddRange(transitoryStatusFields.ToArray());
            optionFields.AddRange(new string[] { "app_id", "env_delta_trig", "measure_time", "temp_unit", "xmit_time" });
        }
    }

    /// <summary>Internal use class to track default and kind information.</summary>
    internal sealed class Ex1721Defaults : EnvironmentalDefaults
    {
        /// <summary>The default Ex1721 type.</summary>
        public Ex1721Defaults()
            : base()
        {
            productModelNumber = "Ex1721";
            sensors.AddRange(new string[] { "hum_int", "temp_int" });
            transitoryStatusFields.AddRange(new string[] { "delta_hum_int", "delta_temp_int" });
            statusFields.AddRange(transitoryStatusFields.ToArray());
            optionFields.AddRange(new string[] { "app_id", "env_delta_trig", "measure_time", "temp_unit", "xmit_time" });
        }
    }

    /// <summary>Internal use class to track default and kind information.</summary>
    internal sealed class Ex1722Defaults : EnvironmentalDefaults
    {
        /// <summary>The default Ex1722 type.</summary>
        public Ex1722Defaults()
            : base()
        {
            productModelNumber = "Ex1722";
            sensors.AddRange(new string[] { "hum_ext", "temp_ext" });
            transitoryStatusFields.AddRange(new string[] { "delta_hum_ext", "delta_temp_ext" });
            statusFields.AddRange(transitoryStatusFields.ToArray());
            optionFields.AddRange(new string[] { "app_id", "env_delta_trig", "measure_time", "temp_unit", "xmit_time" });
        }
    }

    /// <summary>Internal use class to track default and kind information.</summary>
    internal sealed class Ex1723Defaults : EnvironmentalDefaults
    {
        /// <summary>The default Ex1723 type.</summary>
        public Ex1723Defaults()
            : base()
        {
            productModelNumber = "Ex1723";
            sensors.AddRange(new string[] { "temp_int", "temp_ext" });
            transitoryStatusFields.AddRange(new string[] { "delta_temp_int", "delta_temp_ext" });
            statusFields.AddRange(transitoryStatusFields.ToArray());
            // Only this kind reports ext_unit. Other kinds leave ExternalSensorUnit null in their
            // options.
            optionFields.AddRange(new string[] { "app_id", "ext_unit", "env_delta_trig", "measure_time", "temp_unit", "xmit_time" });
        }
    }
    #endregion

    #region Constant classes
    /// <summary>Provides some helpful names for the public interface symbols for Environmental.</summary>
    public static class EnvironmentalNames
    {
        /// <summary>Provides some helpful names for the EndPoint kinds for Environmental.</summary>
        public static class Kinds
        {
            /// <summary>Provides a name for the unknown kind.</summary>
            public const string Unknown = "unknown";
            /// <summary>Provides a name for the Ex1710 kind.</summary>
            public static string Ex1710 { get { return Info.ClassName(typeof(Ex1710)); } }
            /// <summary>Provides a name for the Ex1721 kind.</summary>
            public static string Ex1721 { get { return Info.ClassName(typeof(Ex1721)); } }
            /// <summary>Provides a name for the Ex1722 kind.</summary>
            public static string Ex1722 { get { return Info.ClassName(typeof(Ex1722)); } }
            /// <summary>Provides a name for the Ex1723 kind.</summary>
            public static string Ex1723 { get { return Info.ClassName(typeof(Ex1723)); } }
        }

        /// <summary>Provides some helpful names for the event callbacks for Environmental.</summary>
        public static class Events
        {
            /// <summary>Provides a name for the TemperatureInternalHasChanged event for Environmental.</summary>
            public const string TemperatureInternalHasChanged = "delta_temp_int";
            /// <summary>Provides a name for the TemperatureExternalHasChanged event for Environmental.</summary>
            public const string TemperatureExternalHasChanged = "delta_temp_ext";
            /// <summary>Provides a name for the HumidityInternalHasChanged event for Environmental.</summary>
            public const string HumidityInternalHasChanged = "delta_hum_int";
            /// <summary>Provides a name for the HumidityExternalHasChanged event for Environmental.</summary>
            public const string HumidityExternalHasChanged = "delta_hum_ext";
            /// <summary>Provides a name for the LowBatteryStatusChanged event for Environmental.</summary>
            public const string LowBatteryStatusChanged = "low_bat";
            /// <summary>Provides a name for the ResetStatusChanged event for Environmental.</summary>
            public const string ResetStatusChanged = "reset";
            /// <summary>Provides a name for the CheckedIn event for Environmental.</summary>
            public const string CheckedIn = "check-in";
            /// <summary>Provides a name for the AddedEndPoint event for Environmental.</summary>
            public const string AddedEndPoint = "add";
            /// <summary>Provides a name for the RemovedEndPoint event for Environmental.</summary>
            public const string RemovedEndPoint = "remove";
        }

        /// <summary>Provides some helpful names for the additional payload fields for Environmental.</summary>
        public static class Options
        {
            /// <summary>Provides a name for the application_id option for Environmental.</summary>
            public const string ApplicationId = "app_id";
            /// <summary>Provides a name for the transmit_measurement_frequency option for Environmental.</summary>
            public const string TransmitMeasurementFrequency = "xmit_time";
            /// <summary>Provides a name for the sensor_measurement_interval option for Environmental.</summary>
            public const string SensorMeasurementInterval = "measure_time";
            /// <summary>Provides a name for the external_sensor_unit option for Environmental.</summary>
            public const string ExternalSensorUnit = "ext_unit";
            /// <summary>Provides a name for the temperature_unit option for Environmental.</summary>
            public const string TemperatureUnit = "temp_unit";
            /// <summary>Provides a name for the sensor_delta_threshold option for Environmental.</summary>
            public const string SensorDeltaThreshold = "env_delta_trig";
        }

        /// <summary>Provides some helpful names for the sensor readings for Environmental.</summary>
        public static class Sensors
        {
            /// <summary>Provides a name for the internal temperature sensor reading for Environmental.</summary>
            public const string TemperatureInternal = "temp_int";
            /// <summary>Provides a name for the external temperature sensor reading for Environmental.</summary>
            public const string TemperatureExternal = "temp_ext";
            /// <summary>Provides a name for the internal humidity sensor reading for Environmental.</summary>
            public const string HumidityInternal = "hum_int";
            /// <summary>Provides a name for the external humidity sensor reading for Environmental.</summary>
            public const string HumidityExternal = "hum_ext";
        }

        /// <summary>Provides some helpful names for the status reads for Environmental.</summary>
        public static class Statuses
        {
            /// <summary>Provides a name for the has_temperature_internal_changed field for Environmental.</summary>
            public const string HasTemperatureInternalChanged = "delta_temp_int";
            /// <summary>Provides a name for the has_temperature_external_changed field for Environmental.</summary>
            public const string HasTemperatureExternalChanged = "delta_temp_ext";
            /// <summary>Provides a name for the has_humidity_internal_changed field for Environmental.</summary>
            public const string HasHumidityInternalChanged = "delta_hum_int";
            /// <summary>Provides a name for the has_humidity_external_changed field for Environmental.</summary>
            public const string HasHumidityExternalChanged = "delta_hum_ext";
            /// <summary>Provides a name for the is_low_battery field for Environmental.</summary>
            public const string IsLowBattery = "low_bat";
            /// <summary>Provides a name for the is_reset field for Environmental.</summary>
            public const string IsReset = "reset";
        }
    }
    #endregion

    #region Event and Status classes
    /// <summary>Holds additional payload options that the device has reported.</summary>
    public class EnvironmentalOptions : BasicStatusInfo
    {
        /// <summary>The src_uid.</summary>
        public uint UniqueId { get { return (uint)this["src_uid"]; } }
        /// <summary>The src_ser_num.</summary>
        public uint? SerialNumber { get { return (uint?)this["src_ser_num"]; } }

        /// <summary>The external sensor unit.</summary>
        public string ExternalSensorUnit { get { return (string)this["ext_unit"]; } }
        /// <summary>The environmental delta threshold.</summary>
        public float? SensorDeltaThreshold { get { return (float?)this["env_delta_trig"]; } }
        /// <summary>The environmental measurement interval.</summary>
        public float? SensorMeasurementInterval { get { return (float?)this["measure_time"]; } }
        /// <summary>The temperature unit.</summary>
        public string TemperatureUnit { get { return (string)this["temp_unit"]; } }
        /// <summary>The environmental transmit interval.</summary>
        public float? TransmitMeasurementFrequency { get { return (float?)this["xmit_time"]; } }
    }

    /// <summary>Holds information about an event that occurred and also a snapshot of the endpoint.</summary>
    public sealed class SecurityEventInfo : EndPointEventInfo
    {
        /// <summary>Gets the snapshot of the endpoint's status at the time the event occurred.</summary>
        public SecurityStatus Status { get { return (SecurityStatus)this["status"]; } }
    }

    /// <summary>Holds the status for a security endpoint.</summary>
    public sealed class SecurityStatus : EndPointStatus
    {
        /// <summary>The default constructor.</summary>
        public SecurityStatus() { }

        /// <summary>Copies the status from another object.</summary>
        /// <param name="original">The original status instance.</param>
        public SecurityStatus(SecurityStatus original) : base(original) { }

        /// <summary>Gets the value of the eol_tamper status field.</summary>
        public bool? IsEndOfLineTampered { get { return (bool?)this["eol_tamper"]; } }
        /// <summary>Gets the value of the clean_me status field.</summary>
        public bool? IsCleaningNeeded { get { return (bool?)this["clean_me"]; } }
        /// <summary>Gets the value of the alarm_d status field.</summary>
        public bool? IsAlarmD { get { return (bool?)this["alarm_d"]; } }
        /// <summary>Gets the value of the alarm_c status field.</summary>
        public bool? IsAlarmC { get { return (bool?)this["alarm_c"]; } }
        /// <summary>Gets the value of the alarm_b status field.</summary>
        public bool? IsAlarmB { get { return (bool?)this["alarm_b"]; } }
        /// <summary>Gets the value of the alarm_a status field.</summary>
        public bool? IsAlarmA { get { return (bool?)this["alarm_a"]; } }
        /// <summary>Gets the value of the alarm_reed status field.</summary>
        public bool? IsAlarmReed { get { return (bool?)this["alarm_reed"]; } }
        /// <summary>Gets the value of the low_bat status field.</summary>
        public bool? IsLowBattery { get { return (bool?)this["low_bat"]; } }
        /// <summary>Gets the value of the tamper status field.</summary>
        public bool? IsTampered { get { return (bool?)this["tamper"]; } }
        /// <summary>Gets the value of the reset status field.</summary>
        public bool? IsReset { get { return (bool?)this["reset"]; } }
    }
    #endregion
}
