/*
 * Keeps a cache of status records for end points keyed by uint unique id, saves and restores that
 * cache as XML, and drives requests to those end points from the network's update loop. Start
 * subscribes to the network: RouteReceivedMessage feeds processMessage, which queues matching RF
 * messages in incomingMessages, and UpdateState calls processState on each pass. Each processState
 * pass handles a pending export, at most one queued add, remove or reset, and one step of the
 * request state machine. Callers must set Network before Start, a stopped end point cannot be
 * restarted, and Import needs an end point that is neither running nor holding data.
 */
using System.IO;
using System.Xml;
using System;
using System.Collections.Generic;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints {
  /// <summary>
  /// Status records live under uint keys and their ids are mirrored in uniqueIds, so the two are
  /// changed together: clearCache adds both, processState's remove drops both, and ImportState
  /// rebuilds uniqueIds from the uint keys.
  /// </summary>
  public abstract class EndPoint : BasicDictionary<object> {
    /*
     *  Common data for all end-point
     * */
    private EndPointDefaults defaults;
    /// <summary>
    /// These three identity fields are set by updateProduct and are used both to filter incoming
    /// messages and to reject ids from another market.
    /// </summary>
    internal string marketId;
    internal string messageClass;
    internal string productModelNumber;
    /// <summary>
    /// Known ids; code that must see uniqueIds and data agree locks on this list.
    /// </summary>
    internal Uints uniqueIds;

    /*
     * Queues for storing inputs and outputs to the networks.
     * */
    internal ThreadSafeQueue<Message> incomingMessages;
    /// <summary>
    /// Requests queued by sendRequestMessage; processState takes one at a time and only while no
    /// request is active.
    /// </summary>
    internal ThreadSafeQueue<RequestMessage> outgoingMessages;

    /// <summary>
    /// Can only be replaced before Start, because startup and shutdown subscribe and unsubscribe
    /// handlers on whichever network is set at that time.
    /// </summary>
    internal Network network;
    private bool isRunning;
    /// <summary>
    /// Once true, Start throws and IsRunning stays false; set by shutdown and by a failed
    /// ImportState.
    /// </summary>
    private bool isStopped;

    /*
     * Events for common communication.
     * */
    private EndPointsChange endPointsChanged;
    private RequestFailed requestFailed;
    internal EndPointExceptionEvent eventExceptionOccurred;

    /*
     * State variables to track action on endpoint
     * */
    internal bool isPending;
    /// <summary>
    /// The request being sent to its targets; a null "cmd" means the request state machine is idle.
    /// </summary>
    internal Message request;
    /// <summary>
    /// The per-target message built by prepareRequest and transmitted; its Status drives the retry
    /// and timeout steps in processState.
    /// </summary>
    internal Message requestSent;
    internal string requestField;
    internal uint? requestUniqueId;
    /// <summary>
    /// Target ids still waiting for the current request, filled when a request is taken from
    /// outgoingMessages.
    /// </summary>
    internal ThreadSafeQueue<uint> requestUniqueIds;
    internal int requestRetries;
    /// <summary>
    /// Only read in processState, where a new request waits until RfTimeout has passed since this
    /// time.
    /// </summary>
    internal DateTime requestLastResponse;

    /*
     * Events for communicating network with common signals and changes
     * */
    private StartStopTask startupState;
    private StartStopTask shutdownState;

    /*
     * State variables to track actions on network
     * */
    internal string registrationMode;
    /// <summary>
    /// Add, remove and reset work; processState handles one entry per pass, so callers only queue
    /// and learn the result through endPointsChanged.
    /// </summary>
    internal ThreadSafeQueue<EndPointChange> endPointsToChange;

    /*
     * State varaivels for tracking redundant messages
     * */
    private double redundantMessageWindow;
    /// <summary>
    /// Passed with redundantMessageWindow to Message.MessageRedundancy, which decides how a message
    /// relates to ones seen before.
    /// </summary>
    private Dictionary<uint, MessagesRedundantInfo> redundantMessages;

    /// <summary>
    /// The command name of the network's id configuration message, read at startup and compared in
    /// isNetworkConfigMessage.
    /// </summary>
    private string networkIdConfigCommand;

    private object backReference;

    /*
     * Saved state variables
     * */
    private Stream exportStream;

    public EndPoint() {
      /*
       * Initialize all containers.
       * */
      this.defaults = new EndPointDefaults();
      this.uniqueIds = new Uints();
      this.redundantMessages = new Dictionary<uint, MessagesRedundantInfo>();
      this.redundantMessageWindow = 0;
      this.incomingMessages = new ThreadSafeQueue<Message>();
      this.outgoingMessages = new ThreadSafeQueue<RequestMessage>();

      this.network = null;
      this.exportStream = null;

      /*
       * Set start state.
       * */
      this.isRunning = false;
      this.isStopped = false;
      this.isPending = false;
      // IsRegistering compares against "enable", so the end point starts with registration off.
      this.registrationMode = "disable";
      this.endPointsToChange = new ThreadSafeQueue<EndPointChange>();
      this.request = new Message();
      this.requestField = string.Empty;
      this.requestSent = new Message();
      this.requestRetries = 0;
      this.requestUniqueId = null;
      // With this start value the RfTimeout gap in processState is already passed, so the first
      // queued request can go out at once.
      this.requestLastResponse = DateTime.MinValue;
      this.requestUniqueIds = new ThreadSafeQueue<uint>();

      /*
       * Default registration process signal inialization.
       * */
      this.endPointsChanged += delegate(EndPointChange action, bool success, string notes) { };
      this.requestFailed += delegate(string comment) { };
      this.eventExceptionOccurred += delegate(EndPoint gateway, Exception exc) { };
      this.startupState += delegate() { };
      this.shutdownState += delegate() { };
    }

    /// <summary>
    /// Stop does nothing unless the end point is still running, so this only unsubscribes an end
    /// point that was never stopped.
    /// </summary>
    ~EndPoint() {
      this.Stop();
    }

    public void RImportState(Stream state) {
      // Unlike Import, this needs the "raw-state" authorization and reads the XML without
      // AppStorage.LoadStream and without the running or empty checks.
      AppAccess.CheckAuthorization("raw-state");
      this.ImportState(state);
    }

    public void RExportState(Stream state) {
      AppAccess.CheckAuthorization("raw-state");
      this.ExportState(state);
    }

    /// <summary>
    /// Writes an element named after the runtime type, then the subclass data, then one Entry per
    /// key with the key's text; for example key 5 holding uint 7 becomes an Entry with Key "5",
    /// ValueType "UInt32" and text 7. Null values get no ValueType and no content, which
    /// Deserialize reads back as null.
    /// </summary>
    internal void Serialize(XmlWriter xml) {
      xml.WriteStartElement(this.GetType().Name);

      this.serializeOtherData(xml);

      foreach (object key in this.Keys) {
        xml.WriteStartElement("Entry");
        xml.WriteAttributeString("Key", key.ToString());

        if (data[key] != null) {
          if ((data[key] is ValueType) || (data[key] is string)) {
            xml.WriteAttributeString("ValueType", data[key].GetType().Name);
            xml.WriteString(data[key].ToString());
          } else {
            xml.WriteAttributeString("ValueType", data[key].GetType().Name);

            // Strings, Uints and EndPointStatus write their own nested element; any other
            // reference type gets its ValueType but no content, and Deserialize stores null for
            // it.
            if (data[key] is Strings) {
              ((Strings)data[key]).Serialize(xml);
            } else if (data[key] is Uints) {
              ((Uints)data[key]).Serialize(xml);
            } else if (data[key] is EndPointStatus) {
              ((EndPointStatus)data[key]).Serialize(xml);
            }
          }
        }

        xml.WriteEndElement();
      }

      xml.WriteEndElement();
    }

    /// <summary>
    /// Subclasses write extra data here, before the entries; deserializeOtherData must read the
    /// same data back in the same order.
    /// </summary>
    internal virtual void serializeOtherData(XmlWriter xml) {
    }

    /// <summary>
    /// Restores entries by the ValueType attribute: string, bool, uint, float and DateTime are read
    /// from text, Strings, Uints and any status type are read from the nested element, and any
    /// other type name is stored as null.
    /// </summary>
    internal void Deserialize(XmlReader xml) {
      XmlSerialize.VerifyReader(xml, this.ClassName, false);

      this.deserializeOtherData(xml);

      while (xml.ReadToFollowing("Entry")) {
        if (xml.MoveToAttribute("Key")) {
          object key = xml.Value;

          try {
            // Keys that parse as numbers become uint keys so status lookups by id find them; any
            // other key stays a string and the failed conversion is ignored.
            key = Convert.ToUInt32(key);
          } catch { }

          string valueType = string.Empty;
          if (xml.MoveToAttribute("ValueType")) {
            valueType = xml.Value;
          }

          xml.MoveToElement();

          // An empty element without a ValueType is how Serialize writes a null value.
          if (xml.IsEmptyElement && (valueType == string.Empty)) {
            data[key] = null;
          } else if (valueType == typeof(string).Name) {
            data[key] = xml.ReadString();
          } else if (valueType == typeof(bool).Name) {
            data[key] = Convert.ToBoolean(xml.ReadString());
          } else if (valueType == typeof(uint).Name) {
            data[key] = Convert.ToUInt32(xml.ReadString());
          } else if (valueType == typeof(float).Name) {
            data[key] = Convert.ToSingle(xml.ReadString());
          } else if (valueType == typeof(DateTime).Name) {
            data[key] = Convert.ToDateTime(xml.ReadString());
          } else {
            // Moves the reader onto the nested element named after the type, where the matching
            // Deserialize reads its subtree.
            xml.ReadToDescendant(valueType);

            object value = null;
            if (valueType == typeof(Strings).Name) {
              value = new Strings();
              ((Strings)value).Deserialize(xml.ReadSubtree());
            } else if (valueType == typeof(Uints).Name) {
              value = new Uints();
              ((Uints)value).Deserialize(xml.ReadSubtree());
            } else if (valueType.EndsWith(EndPointNames.EndPointStatusBaseName)) {
              // lookupStatus supplies the object to fill, so a subclass override of lookupStatus
              // decides the concrete status type that is restored.
              value = this.lookupStatus(0);
              ((EndPointStatus)value).Deserialize(xml.ReadSubtree());
            }

            data[key] = value;
          }
        }
      }

      // Closes the reader that was passed in, which ImportState supplies as a subtree reader.
      xml.Close();
    }

    internal virtual void deserializeOtherData(XmlReader xml) {
    }

    /// <summary>
    /// AppStorage.LoadStream turns the caller's stream into the stream holding the XML; a failure
    /// there is rethrown as InvalidSavedEndPointStateException.
    /// </summary>
    public void Import(Stream state) {
      if (this.IsRunning) {
        throw new EndPointAlreadyRunningException("Can't restore saved state when end point is already running!");
      }

      if (data.Count > 0) {
        throw new NotEmptyEndPointException("Can't restore saved state when end point is not empty!");
      }

      Stream inner;
      try {
        inner = AppStorage.LoadStream(state);
      } catch (Exception e) {
        throw new InvalidSavedEndPointStateException("Unable to load the saved state! " + e.Message);
      }

      this.ImportState(inner);
    }

    /// <summary>
    /// The CultureInfo returned by CreateReader is handed back to CloseReader after reading.
    /// </summary>
    internal void ImportState(Stream state) {
      try {
        System.Globalization.CultureInfo info;
        XmlReader xml = XmlSerialize.CreateReader(state, out info);
        this.Deserialize(xml.ReadSubtree());
        XmlSerialize.CloseReader(xml, info);
      } catch (Exception e) {
        // After a failed import the end point is marked stopped, so Start will refuse it.
        this.isStopped = true;
        throw new InvalidSavedEndPointStateException("Unable to import the saved state! " + e.Message);
      }

      // Every uint key read back is added to uniqueIds so the restored status records become known
      // ids.
      foreach (object key in data.Keys) {
        if (key is uint) {
          this.uniqueIds.Add((uint)key);
        }
      }
    }

    /// <summary>
    /// Checks each id in order; an exception leaves earlier ids already added. Ids already known
    /// are left as they are, and new ones get a fresh status through clearCache, which also records
    /// them in uniqueIds.
    /// </summary>
    internal void ImportRange(IEnumerable<uint> ids) {
      if (this.IsRunning) {
        throw new EndPointAlreadyRunningException("Can't load ids when end point is already running!");
      }

      foreach (uint uniqueId in ids) {
        // Serial numbers 0 and 0xFFFFFF are rejected here, as in the add and remove path of
        // processState.
        if ((Parser.SerialNumberFromUniqueId(uniqueId) == 0) || (Parser.SerialNumberFromUniqueId(uniqueId) == 0xFFFFFF)) {
          throw new InvalidSavedEndPointStateException(string.Format("Invalid end point serial number, '{0}'", uniqueId));
        }

        if (this.marketId != Parser.MarketFromUid(uniqueId)) {
          throw new InvalidSavedEndPointStateException(string.Format("Invalid end point market, '{0}'", uniqueId));
        }

        if (!(this.uniqueIds.Contains(uniqueId))) {
          this.clearCache(uniqueId);
        }
      }
    }

    public void Export(Stream state) {
      MemoryStream memory = new MemoryStream();
      // While running, the export is done by processState on its own thread. This call sleeps
      // until that write has finished; if the end point stops first, the state is written here.
      if (this.IsRunning) {
        this.exportStream = memory;
        while ((this.exportStream != null) && this.IsRunning) {
          System.Threading.Thread.Sleep(this.defaults.EndPointSleep);
        }
        if (this.exportStream != null) {
          this.exportStream = null;
          memory = new MemoryStream();
          this.ExportState(memory);
        }
      } else {
        this.ExportState(memory);
      }

      try {
        // The state is first written to memory and only then saved to the caller's stream, so a
        // failure while saving is reported as InvalidSavedEndPointStateException.
        AppStorage.SaveStream(state, memory);
      } catch (Exception e) {
        throw new InvalidSavedEndPointStateException("Unable to save the state! " + e.Message);
      }
    }

    internal void ExportState(Stream state) {
      try {
        System.Globalization.CultureInfo info;
        XmlWriter xml = XmlSerialize.CreateWriter(state, out info);
        this.Serialize(xml);
        XmlSerialize.CloseWriter(xml, info);
      } catch (Exception e) {
        throw new InvalidSavedEndPointStateException("Unable to export the state! " + e.Message);
      }
    }

    /*
     * Network identification methods
     * */
    public Network Network {
      get { return this.network; }
      // Blocked once the end point has started or stopped.
      set {
        if (this.isStopped || this.IsRunning) {
          throw new EndPointAlreadyRunningException("Can't change networks after end point is started!");
        }
        this.network = value;
      }
    }

    public string MarketId {
      get { return this.marketId; }
    }

    public string MessageClass {
      get { return this.messageClass; }
    }

    public string ProductModelNumber {
      get { return this.productModelNumber; }
    }

    /// <summary>
    /// Copies identity from the given defaults argument, not from the defaults field.
    /// </summary>
    internal void updateProduct(EndPointDefaults defaults) {
      this.marketId = defaults.MarketId;
      this.messageClass = defaults.MessageClass;
      this.productModelNumber = defaults.ProductModelNumber;
    }

    /*
     * Common startup methods
     * */
    public void Start() {
      // A stopped end point cannot start again, the network must be set and ready, and calling
      // Start while running does nothing.
      if (this.isStopped) {
        throw new EndPointNotRunningException("Cannot restart stopped end point!");
      }
      if ((this.network == null) || (!this.network.IsReady)) {
        throw new NetworkNotReadyException("Network is not ready for reading/writing!");
      }
      if (!this.isRunning) {
        this.startup();
      }
    }

    private void startup() {
      this.networkIdConfigCommand = (string)this.network.NetworkIdConfigMessage(null)["cmd"];
      // Pending stays true until processState has worked through the queued reset and every
      // request that follows it.
      this.isPending = true;

      // Rebuilds the status of every known id, for example ids restored by Import, then queues a
      // reset for all of them that processState handles on its own thread.
      this.clearCache(null);
      this.resetEndPoint(null);
      this.startupState();

      // From here the network drives this end point; a network shutdown calls Stop.
      this.network.RouteReceivedMessage += this.processMessage;
      this.network.UpdateState += this.processState;
      this.network.ShutdownState += this.Stop;

      this.isRunning = true;
    }

    /*
     * Common shutdown and verify methods
     * */
    public bool IsRunning {
      // True only between Start and Stop; after Stop it never becomes true again.
      get { return this.isRunning && (!this.isStopped); }
    }

    public bool IsPending {
      get { return this.isPending; }
    }

    internal void checkRunning() {
      if (!this.IsRunning) {
        throw new EndPointNotRunningException("End point is not running yet! Operation not allowed!");
      }
    }

    internal void checkNotBusy() {
      if (this.IsPending) {
        throw new EndPointIsPendingException("End point is currently busy! Operation not allowed!");
      }
    }

    /// <summary>
    /// isStopped is set first, so IsRunning is already false while the shutdown handlers run and
    /// the network handlers are removed.
    /// </summary>
    private void shutdown() {
      this.isStopped = true;
      this.isPending = false;

      this.shutdownState();

      this.network.RouteReceivedMessage -= this.processMessage;
      this.network.UpdateState -= this.processState;
      this.network.ShutdownState -= this.Stop;
    }

    public void Stop() {
      if (this.IsRunning) {
        this.shutdown();
      }
    }

    /*
     * Cache management functions
     * */
    internal void clearCache(uint? uniqueId) {
      // A null id clears every known id, using a snapshot taken under the lock. Each id gets
      // src_uid and src_ser_num, static info fields it already holds keep their values, and every
      // other info field is set to null. For example, a static field already present is kept,
      // while a field listed only in InfoFields goes back to null.
      Uints list = new Uints();

      if (uniqueId == null) {
        lock(this.uniqueIds) {
          list.AddRange(this.uniqueIds);
        }        
      } else {
        list.Add((uint)uniqueId);
      }

      EndPointStatus status;
      foreach (uint uid in list) {
        status = this.lookupStatus(uid);
        status["src_uid"] = uid;
        status["src_ser_num"] = Parser.SerialNumberFromUniqueId(uid);

        foreach (string field in defaults.StaticInfoFields) {
          if (!status.ContainsKey(field)) {
            status[field] = null;
          }
        }

        foreach (string field in defaults.InfoFields) {
          // Fields listed in both lists are skipped here so the previous step can keep their
          // values.
          if (!defaults.StaticInfoFields.Contains(field)) {
            status[field] = null;
          }
        }

        this.clearOtherFields(uid, status);

        // The status is stored and the id recorded under the same lock that Query and remove use.
        lock(this.uniqueIds) {
          data[uid] = status;
          if (!this.uniqueIds.Contains(uid)) {
            this.uniqueIds.Add(uid);
          }
        }
      }

      // The subclass cache hook only runs for a full clear, not for a single id.
      if (uniqueId == null) {
        this.clearOtherCache();
      }
    }

    internal virtual void clearOtherFields(uint uniqueId, EndPointStatus status) {
    }

    internal virtual void clearOtherCache() {
    }

    /// <summary>
    /// The base version only clears the pending flag; processState calls this after a reset when at
    /// least one id is known.
    /// </summary>
    internal virtual void fillCache(uint? uniqueId) {
      this.isPending = false;
    }

    /// <summary>
    /// Returns the stored, shared status for a known id; for an unknown id it returns a new status
    /// that is not stored.
    /// </summary>
    internal virtual EndPointStatus lookupStatus(uint uniqueId) {
      if (!data.ContainsKey(uniqueId)) {
        return new EndPointStatus();
      }
      return (EndPointStatus)data[uniqueId];
    }

    /// <summary>
    /// The copy is taken under a lock on the status; an empty copy, as for an unknown id, gives
    /// null.
    /// </summary>
    internal virtual EndPointStatus copyStatus(uint uniqueId) {
      EndPointStatus status = this.lookupStatus(uniqueId);
      EndPointStatus copy;

      lock(status) {
        copy = new EndPointStatus(status);
      }

      if (copy.Count == 0) {
        return null;
      }
      return copy;
    }

    internal virtual void makeUpdates(string key, object value) {
    }

    /// <summary>
    /// Writes store nothing directly: the end point must be running, string keys are passed to
    /// makeUpdates, and other keys are ignored. For example endPoint["x"] = 5 calls
    /// makeUpdates("x", 5).
    /// </summary>
    public override object this[object key] {
      get {
        /*
         * This prevents users of EndPoint to cause corruption with lists
         * or other strucutres by returning a copy of the strucutres.
         * */
        object current = base[key];
        if (current is Strings) {
          return new Strings((Strings)current);
        } else if (current is Uints) {
          return new Uints((Uints)current);
        } else if (current is BasicStatusInfo) {
          // Status records are stored under uint ids, so the key is cast to uint to copy one.
          return copyStatus((uint)key);
        }
        return current;
      }
      set {
        this.checkRunning();
        if (key is string) {
          this.makeUpdates((string)key, value);
        }
      }
    }

    /// <summary>
    /// The key is kept as the request field and is handed to prepareRequest when the request is
    /// sent.
    /// </summary>
    internal void sendRequestMessage(string key, Message message) {
      this.outgoingMessages.Enqueue(new RequestMessage(key, message));
    }

    /// <summary>
    /// A null id queues a reset of every known id.
    /// </summary>
    internal void resetEndPoint(uint? uniqueId) {
      /*
       * This is asynchrounously handled in processState. Do not reset datas!
       * */
      this.endPointsToChange.Enqueue(new EndPointChange(uniqueId, null, "reset"));
    }

    /// <summary>
    /// A full reset is refused while busy and then blocks until processState has taken every queued
    /// change, which is not the same as waiting for the refill to finish.
    /// </summary>
    public void ResetState(uint? uniqueId) {
      this.checkRunning();
      if (uniqueId == null) {
        this.checkNotBusy();
      }
      this.resetEndPoint(uniqueId);

      if (uniqueId == null) {
        while (this.endPointsToChange.Count > 0) {
          System.Threading.Thread.Sleep(defaults.EndPointSleep);
        }
      }
    }

    /// <summary>
    /// Unknown ids are ignored. The three fields are changed under a lock on the shared status, and
    /// the "update" event is raised at once on the caller's thread.
    /// </summary>
    public void SetMetaInfo(uint uniqueId, string name, string location, string notes) {
      if (!data.ContainsKey(uniqueId)) {
        return;
      }

      EndPointStatus status = this.lookupStatus(uniqueId);
      EndPointChange change;

      lock(status) {
        status["name"] = name;
        status["loc"] = location;
        status["notes"] = notes;
      }

      change = new EndPointChange(uniqueId, null, "update");
      this.endPointsChanged(change, true, string.Empty);
    }

    public object BackReference {
      get { return this.backReference; }
      set { this.backReference = value; }
    }

    /// <summary>
    /// Only queues the id; processState checks it and reports the result through endPointsChanged.
    /// </summary>
    internal void Add(uint uniqueId) {
      this.checkRunning();
      this.endPointsToChange.Enqueue(new EndPointChange(uniqueId, null, "add"));
    }

    public void Remove(uint uniqueId) {
      this.checkRunning();
      this.endPointsToChange.Enqueue(new EndPointChange(uniqueId, null, "remove"));
    }

    /// <summary>
    /// Only changes the mode string that IsRegistering reports.
    /// </summary>
    public void EnableRegistration() {
      this.checkRunning();
      lock(this.registrationMode) {
        this.registrationMode = "enable";
      }
    }

    public bool IsRegistering {
      get { return (this.registrationMode == "enable"); }
    }

    public void CancelRegistration() {
      this.checkRunning();
      lock(this.registrationMode) {
        this.registrationMode = "disable";
      }
    }

    public List<uint> Query() {
      return(this.Query(null, null));
    }

    /// <summary>
    /// Works on a snapshot of the ids. A null field returns every id; otherwise a stored value must
    /// be non-null and Equals the given value, so searching for null finds nothing. For example
    /// Query("loc", "Hall") returns the ids whose "loc" equals "Hall".
    /// </summary>
    public List<uint> Query(string field, object value) {
      Uints all = new Uints();
      lock(this.uniqueIds) {
        all.AddRange(this.uniqueIds);
      }
      Uints found = new Uints();
      EndPointStatus status;

      if (field == null) {
        return all;
      }

      foreach (uint uniqueId in all) {
        // Casts without a check, relying on every id in uniqueIds having a status entry.
        status = (EndPointStatus)data[uniqueId];
        if ((status[field] != null) && (status[field].Equals(value))) {
          found.Add(uniqueId);
        }
      }

      return found;
    }

    internal bool isRfIncomingMessage(Message message) {
      return ((string)message["cmd"] == "arb-rf-in") || ((string)message["cmd"] == "sec-rf") || ((string)message["cmd"] == "fa403-rf");
    }

    internal bool isRfOutgoingMessage(Message message) {
      return ((string)message["cmd"] == "arb-rf-out");
    }

    internal bool isNetworkConfigMessage(Message message) {
      return (this.networkIdConfigCommand != null) && ((string)message["cmd"] == this.networkIdConfigCommand);
    }

    /// <summary>
    /// "fa403-rf" is accepted with no further checks. Other messages must come from this market:
    /// "arb-rf-in" also needs a matching msg_class, and "sec-rf" needs this class to be "security"
    /// or "repeater". Both then need a matching product, so a "sec-rf" from the same market and
    /// product reaches a "repeater" end point.
    /// </summary>
    internal bool isRfIncomingProductMessage(Message message) {
      if ((string)message["cmd"] == "fa403-rf") {
        return true;
      }
      if (this.marketId != (string)message["src_market"]) {
        return false;
      }
      if ((string)message["cmd"] == "arb-rf-in") {
        if (this.messageClass != (string)message["msg_class"]) {
          return false;
        }
      } else if ((string)message["cmd"] == "sec-rf") {
        if ((this.messageClass != "security") && (this.messageClass != "repeater")) {
          return false;
        }
      } else {
        return false;
      }
      if (this.productModelNumber != (string)message["product"]) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// A message taken here is marked "processed", so any later EndPoint handler for the same
    /// message returns at the first check.
    /// </summary>
    private void processMessage(Message message) {
      if (message.Status == "processed" || (!this.isRfIncomingMessage(message))) {
        return;
      }

      DebugUtils.WriteLine("EndPoint", "End point routing message: {0}", message);
      // Only messages from ids this end point already knows are queued.
      if (this.isRfIncomingProductMessage(message) && this.uniqueIds.Contains((uint)message["src_uid"])) {
        this.incomingMessages.Enqueue(message);
        message.Status = "processed";
      }
    }

    public double RedundantMessageWindow {
      get { return this.redundantMessageWindow; }
      set { this.redundantMessageWindow = value; }
    }

    internal MessageNames.Redundancies evaluateMessageRedundancy(Message message) {
      return Message.MessageRedundancy(message, this.redundantMessages, this.redundantMessageWindow);
    }

    /// <summary>
    /// Moves the item to the end and drops the oldest entry once the list exceeds size. With size
    /// 3, [1,2,3] plus 2 gives [1,3,2], then plus 4 gives [1,3,2,4] and finally [3,2,4].
    /// </summary>
    internal Uints updateList(Uints list, uint newItem, uint size) {
      if (list == null) {
        list = new Uints();
      }
      if (list.Contains(newItem)) {
        list.Remove(newItem);
      }
      list.Add(newItem);
      if (list.Count > size) {
        list.RemoveAt(0);
      }
      return list;
    }

    /// <summary>
    /// A value at or above the current one is adopted at once, while a lower value only brings the
    /// current one down by one. For example, 10 with 12 gives 12, 10 with 4 gives 9, and null with
    /// 4 gives 4.
    /// </summary>
    internal uint? updateValue(uint? currentValue, uint newValue) {
      if ((currentValue == null) || (newValue >= currentValue)) {
        return newValue;
      } else {
        return currentValue - 1;
      }
    }

    /// <summary>
    /// Hop lists keep the FirstHopCount most recent values, hop and signal numbers follow
    /// updateValue, and sup_msg is copied even when it is null.
    /// </summary>
    internal void updateInfo(BasicStatusInfo status, Message message) {
      foreach (string key in new string[]{ "hop_ser_num", "hop_uid"}) {
        if (message[key] != null) {
          status[key] = this.updateList((Uints)status[key], (uint)message[key], this.defaults.FirstHopCount);
        }
      }
      foreach (string key in new string[]{ "hops", "rf_sig_level", "rf_sig_margin"}) {
        if (message[key] != null) {
          status[key] = this.updateValue((uint?)status[key], (uint)message[key]);
        }
      }
      status["sup_msg"] = message["sup_msg"];
      status["last_check_in"] = DateTime.Now;
    }

    /// <summary>
    /// Subclasses build requestSent for requestUniqueId here; if it leaves "cmd" null, nothing is
    /// sent for that id and the next pass moves on.
    /// </summary>
    internal virtual void prepareRequest(string requestField) {
    }

    /// <summary>
    /// Called once per network update pass; adds one flag to isAnyWorkDone telling whether this
    /// pass did any work.
    /// </summary>
    private void processState(List<bool> isAnyWorkDone) {
      bool normallyDone = false;
      // The export is written on this thread, and clearing the field then lets the waiting Export
      // call return.
      if (this.exportStream != null) {
        this.ExportState(this.exportStream);
        this.exportStream = null;
      }

      EndPointChange modify;
      if (this.endPointsToChange.Count > 0) {
        modify = this.endPointsToChange.Dequeue();
        normallyDone = true;
        if ((modify.Action == "reset") && (modify.UniqueId != null) && !data.ContainsKey(modify.UniqueId)) {
          // A reset for an id that is not known is dropped without recreating its entry.
        } else if (modify.Action == "reset") {
          // Pending stays set while the reset's requests are being sent; with no known ids there
          // is nothing to fill and it is cleared at once.
          this.isPending = true;

          this.clearCache(modify.UniqueId);
          if (this.uniqueIds.Count > 0) {
            this.fillCache(modify.UniqueId);
          } else {
            this.isPending = false;
          }
        } else if (modify.UniqueId == null) {
          this.endPointsChanged(modify, false, "Invalid end point unique id!");
        } else if ((Parser.SerialNumberFromUniqueId(modify.UniqueId.Value) == 0) || (Parser.SerialNumberFromUniqueId(modify.UniqueId.Value) == 0xFFFFFF)) {
          this.endPointsChanged(modify, false, "Invalid end point serial number!");
        } else if (this.marketId != Parser.MarketFromUid(modify.UniqueId.Value)) {
          this.endPointsChanged(modify, false, "Invalid end point market!");
        } else if (modify.Action == "add") {
          if (data.ContainsKey(modify.UniqueId)) {
            this.endPointsChanged(modify, false, "End point already exists!");
          } else {
            // The new id gets a status and a success event, and then a reset is queued for it that
            // a later pass handles.
            this.clearCache(modify.UniqueId);
            this.endPointsChanged(modify, true, string.Empty);
            this.resetEndPoint(modify.UniqueId);
          }
        } else if (modify.Action == "remove") {
          if (!data.ContainsKey(modify.UniqueId)) {
            this.endPointsChanged(modify, false, "End point doesn't exists!");
          } else {
            this.endPointsChanged(modify, true, string.Empty);
            // The id and its status are removed together under the lock.
            lock (this.uniqueIds) {
              this.uniqueIds.Remove(modify.UniqueId.Value);
              data.Remove(modify.UniqueId);
            }
          }
        }
      }

      if (this.request["cmd"] == null) {
        // The request state machine is idle, so a new request can start once RfTimeout has passed
        // since the last response. It goes to its dst_uid if one is given, or else to a snapshot
        // of every known id.
        if ((this.requestLastResponse.AddMilliseconds(this.defaults.RfTimeout) < DateTime.Now) && (this.outgoingMessages.Count > 0)) {
          RequestMessage next = this.outgoingMessages.Dequeue();
          this.requestField = next.Field;
          this.request = next.Message;

          DebugUtils.WriteLine("EndPoint", "Sending message for '{0}': {1}", this.requestField, this.request);
          if (this.request["dst_uid"] != null) {
            this.requestUniqueIds.Clear();
            this.requestUniqueIds.Enqueue((uint)this.request["dst_uid"]);
            DebugUtils.WriteLine("EndPoint", "  to {0}.", this.request["dst_uid"]);
          } else {
            this.requestUniqueIds.Clear();
            lock (this.uniqueIds) {
              foreach (uint uid in this.uniqueIds) {
                this.requestUniqueIds.Enqueue(uid);
                DebugUtils.WriteLine("EndPoint", "  to {0}.", uid);
              }
            }
          }

          normallyDone = true;
          this.requestUniqueId = null;
          this.requestSent = new Message();
        } else if (this.outgoingMessages.Count == 0) {
          if (this.isPending) {
            DebugUtils.WriteLine("EndPoint", "No more messages to send to end points.");
          }
          this.isPending = false;
        }
      } else if ((this.requestSent["cmd"] == null)) {
        // A request is active with nothing in flight, so it either finishes when no targets remain
        // or builds the message for the next target.
        if (this.requestUniqueIds.Count == 0) {
          this.requestUniqueId = null;
          this.request = new Message();
          DebugUtils.WriteLine("EndPoint", "Done sending messages to end point.");
        } else {
          this.requestUniqueId = this.requestUniqueIds.Dequeue();

          this.prepareRequest(this.requestField);
          DebugUtils.WriteLine("EndPoint", "Sending to {0}: {1}", this.requestUniqueId, this.requestSent);
          normallyDone = true;

          if ((this.requestSent["cmd"] != null)) {
            // A message that fails Check is reported through requestFailed and dropped, and the
            // next pass moves on to the next target.
            if (!this.requestSent.Check()) {
              this.requestFailed("Bad command: " + this.requestSent.ErrorMessage);
              this.requestSent = new Message();
            } else {
              this.requestRetries = 0;
              this.network.TransmitMessage(this.requestSent);
              DebugUtils.WriteLine("EndPoint", "Sent.");
              this.isPending = true;
            }
          }
        }
      } else if ((this.requestSent.Status == "unsent") || (this.requestSent.Status == "pending")) {

      } else if (this.requestSent.Status == "sent") {
        this.requestSent.Status = "waiting";
        DebugUtils.WriteLine("EndPoint", "Gateway has sent message to end point.");
        normallyDone = true;
      } else if (this.requestSent.Status == "waiting") {
        DateTime lastStatus = this.requestSent.LastChanged;
        if ((lastStatus.AddMilliseconds(this.defaults.RfTimeout * this.network.TimeoutMultiplier) < DateTime.Now)) {
          normallyDone = true;
          if (this.requestRetries < this.defaults.RequestRetries) {
            this.requestSent.Status = "unsent";
            this.network.TransmitMessage(this.requestSent);
            DebugUtils.WriteLine("EndPoint", "Resending message to end point.");
            this.requestRetries++;
          } else {
            this.requestFailed("End point did not respond!");
            DebugUtils.WriteLine("EndPoint", "Failed due to timeout with end point.");
            this.requestSent = new Message();
          }
        }
      } else {
        // Any other status drops the whole request, so the targets still queued are not contacted;
        // they are cleared when the next request is taken.
        this.requestFailed(string.Format("Gateway will not transmit! Reason was '{0}'!", this.requestSent.Status));
        DebugUtils.WriteLine("EndPoint", "Failed due to gateway not sending to end point. Reason was '{0}'!", this.requestSent.Status);
        this.request = new Message();
        normallyDone = true;
      }

      isAnyWorkDone.Add(normallyDone);
    }

    /*
     * Events for communicating with the registration process
     * */
    internal event EndPointsChange EndPointsChanged {
      add {
        lock(this.endPointsChanged) {
          this.endPointsChanged += value;
        }
      }
      remove {
        lock(this.endPointsChanged) {
          this.endPointsChanged -= value;
        }
      }
    }

    internal event RequestFailed RequestFailed {
      add {
        lock(this.requestFailed) {
          this.requestFailed += value;
        }
      }
      remove {
        lock(this.requestFailed) {
          this.requestFailed -= value;
        }
      }
    }

    /*
     * Event for communicating with the family
     * */
    public event EndPointExceptionEvent EventExceptionOccurred {
      add {
        lock(this.eventExceptionOccurred) {
          // A new handler is combined ahead of the existing ones, so the most recent subscriber is
          // invoked first.
          this.eventExceptionOccurred = value + this.eventExceptionOccurred;
        }
      }
      remove {
        lock(this.eventExceptionOccurred) {
          this.eventExceptionOccurred -= value;
        }
      }
    }

    /*
     * Events for interacting with the gateway process
     * */
    internal event StartStopTask StartupState {
      add {
        lock(this.startupState) {
          this.startupState += value;
        }
      }
      remove {
        lock(this.startupState) {
          this.startupState -= value;
        }
      }
    }

    internal event StartStopTask ShutdownState {
      add {
        lock(this.shutdownState) {
          this.shutdownState += value;
        }
      }
      remove {
        lock(this.shutdownState) {
          this.shutdownState -= value;
        }
      }
    }

    /*
     * Status informational read only accessors
     * */
    public uint? SerialNumber(uint uniqueId) {
      // These accessors read through lookupStatus, so an unknown id is read from a new empty
      // status rather than failing the lookup.
      return (uint?)lookupStatus(uniqueId)["src_ser_num"];
    }

    public DateTime? LastCheckIn(uint uniqueId) {
      return (DateTime?)lookupStatus(uniqueId)["last_check_in"];
    }

    public string Name(uint uniqueId) {
      return (string)lookupStatus(uniqueId)["name"];
    }

    public string Location(uint uniqueId) {
      return (string)lookupStatus(uniqueId)["loc"];
    }

    public string Notes(uint uniqueId) {
      return (string)lookupStatus(uniqueId)["notes"];
    }

    public bool? IsSupervisionMessage(uint uniqueId) {
      return (bool?)lookupStatus(uniqueId)["sup_msg"];
    }

    public List<uint> FirstHopUniqueIds(uint uniqueId) {
      return (List<uint>)lookupStatus(uniqueId)["hop_uid"];
    }

    public List<uint> FirstHopSerialNumbers(uint uniqueId) {
      return (List<uint>)lookupStatus(uniqueId)["hop_ser_num"];
    }

    public uint? HopCount(uint uniqueId) {
      return (uint?)lookupStatus(uniqueId)["hops"];
    }

    public uint? RfSignalMargin(uint uniqueId) {
      return (uint?)lookupStatus(uniqueId)["rf_sig_margin"];
    }

    public uint? RfSignalLevel(uint uniqueId) {
      return (uint?)lookupStatus(uniqueId)["rf_sig_level"];
    }
  }
}
