using System;
using System.Collections.Generic;
using System.Threading;
using Zenvatec.EchoStream.Framework.Drivers;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
  /// <summary>
  /// This class handles the basic task of probing a gateway to determine it's model type.
  /// </summary>
  public sealed class ProbeGateway : Gateway
  {
    #region -- Exposed Events and Events related internals --

    /// <summary>
    /// Combine and Remove both treat a null delegate as empty, so a key holding null still accepts
    /// subscribers; the indexer throws KeyNotFoundException for any type not seeded in the
    /// constructor.
    /// </summary>
    private void addCallback(string type, ProbeGatewayEvent callback)
    {
      lock (callbacks)
      {
        // The lock makes the read-combine-write a single step, so two subscribers added at once
        // cannot overwrite each other.
        this.callbacks[type] = (ProbeGatewayEvent)ProbeGatewayEvent.Combine(this.callbacks[type], callback);
      }
    }

    private void removeCallback(string type, ProbeGatewayEvent callback)
    {
      lock (callbacks)
      {
        this.callbacks[type] = (ProbeGatewayEvent)ProbeGatewayEvent.Remove(this.callbacks[type], callback);
      }
    }

    /// <summary>
    /// Only "ready" is exposed; notify and processCallback look up the same key, so a new event
    /// needs a seeded key, an event accessor and a notify call under one shared name.
    /// </summary>
    public event ProbeGatewayEvent ReadyChanged { add { this.addCallback("ready", value); } remove { this.removeCallback("ready", value); } }

    #endregion

    /// <summary>
    /// Creates and initializes the class.
    /// </summary>
    public ProbeGateway()
    {
      this.isReady = false;
      this.isPending = false;
      // The defaults are static but rebuilt by every instance, so the last probe constructed wins;
      // every instance uses only GatewaySleep, RfTimeout, ProbeRetries and ProbeResponses from
      // them.
      ProbeGateway.defaults = new ProbeGatewayDefaults();
      this.logNAcksToSystem = false;
      this.callbacks = new Dictionary<string, ProbeGatewayEvent>();
      // Seeding the key with null is required; the indexer in addCallback and processCallback
      // throws for a missing key.
      this.callbacks["ready"] = null;
      this.incomingMessages = new ThreadSafeQueue<Message>();
      this.events = new ThreadSafeQueue<ProbeGatewayEventInfo>();
      // Every outgoing message is marked "unauth" in this check, so what the probe sends depends
      // on how the base Gateway treats that status.
      this.CheckOutgoingMessage += this.validateMessage;
      this.RouteReceivedMessage += this.processMessage;
      this.StartupState += this.setupState;
      this.UpdateState += this.processState;
      this.ShutdownState += this.teardownState;
      this.RunCallbacks += this.processCallback;
      this.gatewayModel = string.Empty;
      this.multiplexerType = "none";
      this.multiplexerVersion = string.Empty;
      this.option = string.Empty;
      this.request = new Message();
      this.requestRetries = 0;
    }

    /// <summary>
    /// Probes the given gateway for it's model type.
    /// </summary>
    /// <param name="kind">The kind of driver we are probing with.</param>
    /// <param name="port">The port (which the driver uses) we are probing with.</param>
    /// <returns>The model type or "unknown".</returns>
    public static string ProbeForModel(string kind, string port)
    {
      ProbeGateway probe = probeFor(kind, port);
      if (probe != null)
        return probe.Model;
      return "unknown";
    }

    /// <summary>
    /// Probes the given gateway for it's model type.
    /// </summary>
    /// <param name="driver">The driver we are probing with.</param>
    /// <returns>The model type or "unknown".</returns>
    public static string ProbeForModel(Driver driver)
    {
      // Unlike the kind/port overload this never returns "unknown" by itself; the gateway model is
      // whatever the probe left, empty if it finished without a result.
      return probeFor(driver).Model;
    }

    /// <summary>
    /// Probes the given gateway for the multiplexer it's connected to.
    /// </summary>
    /// <param name="kind">The kind of driver we are probing with.</param>
    /// <param name="port">The port (which the driver uses) we are probing with.</param>
    /// <returns>The model type of the multiplexer or "none".</returns>
    public static string ProbeForMultiplexer(string kind, string port)
    {
      ProbeGateway probe = probeFor(kind, port);
      if (probe != null)
        return probe.MultiplexerType;
      return "none";
    }

    /// <summary>
    /// Probes the given gateway for the multiplexer it's connected to.
    /// </summary>
    /// <param name="driver">The driver we are probing with.</param>
    /// <returns>The model type of the multiplexer or "none".</returns>
    public static string ProbeForMultiplexer(Driver driver)
    {
      return probeFor(driver).MultiplexerType;
    }
    
    /// <summary>
    /// Performs the basic probe.
    /// </summary>
    /// <param name="kind">The driver kind to use.</param>
    /// <param name="port">The port (for that driver) to use.</param>
    /// <returns>If the probe was successful, a populated probe object, else null.</returns>
    public static ProbeGateway probeFor(string kind, string port)
    {
      // The driver is opened and closed here, so callers passing kind and port do not own it; with
      // a Driver argument the caller keeps ownership.
      Driver driver = Driver.CreateByKind(kind);
      driver.Device = port;
      driver.Open();
      ProbeGateway probe = null;
      // A driver that fails to open yields null, which the public wrappers turn into "unknown" or
      // "none".
      if (driver.IsReady)
        probe = probeFor(driver);
      driver.Close();
      return probe;
    }

    #region -- Gateway Probe --

    private static ProbeGateway probeFor(Driver driver)
    {
      ProbeGateway probe = new ProbeGateway();
      probe.Driver = driver;
      probe.Start();
      // Blocks the calling thread until the state engine clears isPending, either through teardown
      // or when processState runs out of options.
      while (probe.IsPending)
        Thread.Sleep(ProbeGateway.defaults.GatewaySleep);
      // Stop comes before reading results, because Model and the multiplexer getters throw while
      // IsPending is true.
      probe.Stop();
      return probe;
    }

    /// <summary>
    /// Indicates if the probe is still pending or has stopped.
    /// </summary>
    public bool IsPending { get { return this.isPending; } }

    /// <summary>
    /// Indicates if the probe has stopped and was successful or not.
    /// </summary>
    public bool IsReady { get { return this.isReady.HasValue && this.isReady.Value; } }

    /// <summary>
    /// Provides initial state setup for the probe.
    /// </summary>
    private void setupState()
    {
      this.isPending = true;
      this.isReady = null;
      // The probe always starts with the mux-lite query; processState steps from there to Ex4000
      // or FA403 as requests are rejected.
      this.option = "mux-lite";
      this.isFa403Probed = false;
    }

    /// <summary>
    /// Provides initial state cleanup at the end of the probe.
    /// </summary>
    private void teardownState()
    {
      // Teardown sets isReady to false even after a successful probe, so IsReady afterwards is
      // false; the success flag reaches callers only through the "ready" callback.
      this.isReady = false;
      this.isPending = false;
    }

    /// <summary>
    /// Returns the model of the gateway.
    /// </summary>
    public string Model
    {
      get
      {
        if (this.IsPending)
          throw new NetworkIsPendingException("Probing in progress!");
        return this.gatewayModel;
      }
    }

    /// <summary>
    /// Returns the type of the multiplexer (or lack thereof) attached to the gateway.
    /// </summary>
    public string MultiplexerType
    {
      get
      {
        if (this.IsPending)
          throw new NetworkIsPendingException("Probing in progress!");
        return this.multiplexerType;
      }
    }

    /// <summary>
    /// Returns the full version of the multiplexer (or empty) attached to the gateway.
    /// </summary>
    public string MultiplexerVersion
    {
      get
      {
        if (this.IsPending)
          throw new NetworkIsPendingException("Probing in progress!");
        return this.multiplexerVersion;
      }
    }

    /// <summary>
    /// This method is a shim for older EchoStream support.
    /// </summary>
    /// <param name="message">The message to process.</param>
    /// <returns>The processed message.</returns>
    internal override Message transformMessage(Message message)
    {
      // Transform incorrectly formated (really old) EchoStream message status 
      // responses into the proper format.
      if (message["cmd"] != null &&
        ((string)message["cmd"]).StartsWith("ex") &&
        ((string)message["cmd"]).EndsWith("-rpt"))
      {
        // Any "ex...-rpt" report is renamed: status "rcvd" maps to ex4000-rpt and any other status
        // to ex6540-rpt, e.g. "ex6040b-rpt" with status "sent" becomes "ex6540-rpt".
        message.CommandName = "ex4000-rpt";
        if (message.Status != "rcvd")
          message.CommandName = "ex6540-rpt";
      }
      return message;
    }

    /// <summary>
    /// Provides the standard way for this Driver to check that the message is okay to be sent.
    /// </summary>
    /// <param name="message">The message to verify.</param>
    private void validateMessage(Message message)
    {
      message.Status = "unauth";
    }

    /// <summary>
    /// Provides the standard way for this gateway to process messages that need to be routed.
    /// </summary>
    /// <param name="message">The message to process.</param>
    private void processMessage(Message message)
    {
      // Only commands in ProbeResponses are queued for the state engine; all others are still
      // marked processed and dropped.
      if (ProbeGateway.defaults.ProbeResponses.Contains((string)message["cmd"]))
      {
        this.incomingMessages.Enqueue(message);
        DebugUtils.WriteLine("ProbeGateway", "Gateway probe routing: {0}", message);
      }
      message.Status = "processed";
    }

    /// <summary>
    /// Determines if the current (last sent) request is a report request.
    /// </summary>
    /// <returns>True if the message is a request for a report.</returns>
    private bool requestIsReport()
    {
      // Example: cmd "mux-cfg" with cfg_action "rpt-mux-info" counts as a report request;
      // "fa403-ping" does not.
      return this.request["cmd"] != null &&
             ((string)this.request["cmd"]).EndsWith("-cfg") &&
             this.request["cfg_action"] != null &&
             ((string)this.request["cfg_action"]).StartsWith("rpt-");
    }

    /// <summary>
    /// Determines if the given message is a report.
    /// </summary>
    /// <param name="response">The message to be examined.</param>
    /// <returns>True if it is a report.</returns>
    private bool responseIsReport(Message response)
    {
      // Assumes "cmd" is set; a message without it throws here.
      return ((string)response["cmd"]).EndsWith("-rpt");
    }

    /// <summary>
    /// Flags that the device could not be probed and initiates a callback
    /// declaring this result.
    /// </summary>
    private void failedProbe()
    {
      this.isReady = false;
      this.option = string.Empty;
      this.gatewayModel = "unknown";
      notify("ready", false, this.gatewayModel, string.Empty);
      // Resetting the request gives cmd null, but option is now empty, so the next pass drops to
      // the branch that clears isPending and ends the wait.
      this.request = new Message();
    }

    /// <summary>
    /// Flags that the device was probed successfully and initiates a callback
    /// declaring this result.
    /// </summary>
    private void successfulProbe(string newType)
    {
      this.isReady = true;
      this.option = string.Empty;
      this.gatewayModel = newType;
      notify("ready", true, this.gatewayModel, string.Empty);
      // Same reset as failedProbe: with option empty the next state pass clears isPending.
      this.request = new Message();
    }

    /// <summary>
    /// Standard ObjectThread state engine for probing
    /// gatewayss for their capabilities.
    /// </summary>
    /// <param name="isAnyWorkDone">Indicator that some processing
    /// or messaging has been done.</param>
    private void processState(List<bool> isAnyWorkDone)
    {
      // done reports to the thread whether any work happened this pass; false lets the thread
      // idle.
      bool done = false;

      // Special case: This indicates we are ready to start.
      if (request["cmd"] == null)
      {
        if (this.option == "mux-lite")
        {
          this.request = new Message();
          this.request["cmd"] = "mux-cfg";
          this.request["cfg_action"] = "rpt-mux-info";
          this.requestRetries = 0;
          this.TransmitMessage(this.request);
          DebugUtils.WriteLine("ProbeGateway", "Probing for mux-lite.");
          done = true;
        }
        else
          if (this.option == NetworkNames.Kinds.FA403)
          {
            this.request = new Message();
            this.request["cmd"] = "fa403-ping";
            this.requestRetries = 0;
            // The FA403 ping is sent with "fa403-sup" as its expected reply, unlike the report
            // requests, which this engine times out itself.
            this.TransmitMessage(this.request, "fa403-sup");
            DebugUtils.WriteLine("ProbeGateway", "Probing for FA403.");
            done = true;
          }
          else
            if (this.option == NetworkNames.Kinds.Ex4000)
            {
              this.request = new Message();
              this.request["cmd"] = "ex4000-cfg";
              this.request["cfg_action"] = "rpt-opts";
              this.requestRetries = 0;
              DebugUtils.WriteLine("ProbeGateway", "Probing for EN4000.");
              this.TransmitMessage(this.request);
              done = true;
            }
            else
              this.isPending = false;
      }
      else
      {
        if (this.request.Status == "unsent") // Just waiting for it to go out!
        {
        }
        else
          if (this.request.Status == "pending") // It is processing now.
          {
          }
          else
            if (this.request.Status == "sent")
            { // Flag the report request as corresponding to a normal message
              // Only report requests wait here for an answer; a sent ping stays "sent" and is
              // settled by rejection or an incoming fa403-sup.
              if (this.requestIsReport())
              {
                this.request.Status = "waiting";
                done = true;
              }
            }
            else
              if ((this.request.Status == "waiting") && this.requestIsReport())
              { // If we expected a report, see if we've waited long enough
                // Example: with RfTimeout 1250 ms and a request last changed at 10:00:00.000, a
                // retry is due after 10:00:01.250.
                if (this.request.LastChanged.AddMilliseconds(ProbeGateway.defaults.RfTimeout) < DateTime.Now)
                {
                  done = true;
                  // The request goes out at most ProbeRetries + 1 times before the gateway counts
                  // as not responding.
                  if (this.requestRetries < ProbeGateway.defaults.ProbeRetries)
                  {
                    this.request.Status = "unsent"; // Force a retry
                    this.TransmitMessage(this.request);
                    ++this.requestRetries;
                  }
                  else
                  {
                    DebugUtils.WriteLine("ProbeGateway", "Gateway will not respond.");
                    failedProbe();
                  }
                }
              }
              else
                if ((this.request.Status == "rejected") && this.requestIsReport() && (this.option == "mux-lite"))
                {
                  DebugUtils.WriteLine("ProbeGateway", "Not a mux-lite, but understands EchoStream, trying Ex4000.");
                  this.option = NetworkNames.Kinds.Ex4000;
                  this.request = new Message();
                  done = true;
                }
                else
                  if ((this.request.Status == "rejected") && (this.option == NetworkNames.Kinds.FA403))
                  {
                    DebugUtils.WriteLine("ProbeGateway", "Not a FA403, trying Ex4000.");
                    this.option = NetworkNames.Kinds.Ex4000;
                    this.request = new Message();
                    done = true;
                  }
                  else // Our message was not understood, so we assume it doesn't understand EchoStream commands.
                    if ((this.option != NetworkNames.Kinds.FA403) && !this.isFa403Probed)
                    {
                      DebugUtils.WriteLine("ProbeGateway", "Not responding to EchoStream commands, trying FA403.");
                      this.option = NetworkNames.Kinds.FA403;
                      this.isFa403Probed = true;
                      this.request = new Message();
                      done = true;
                    }
                    else
                    { // What is left to fail?
                      DebugUtils.WriteLine("ProbeGateway", "Gateway is not friendly.");
                      failedProbe();
                      done = true;
                    }
      }

      // Here we check if we have any messages to process.
      if (this.incomingMessages.Count > 0)
      {
        Message message = this.incomingMessages.Dequeue();
        DebugUtils.WriteLine("ProbeGateway", "Processing @ {0}.{1}: {2}",
                             DateTime.Now.Second, DateTime.Now.Millisecond, message);
        done = true;
        // Report
        if (this.requestIsReport())
        { // If we sent a request, and are waiting, and we received a response, and that response is a report
          // Report replies count only while the request is pending or waiting, and their rpt_type
          // must match the requested cfg_action, so stray or late reports are ignored.
          if (((this.request.Status == "pending") || (this.request.Status == "waiting")))
            if (this.responseIsReport(message) && (message["rpt_type"] != null) &&
                message["rpt_type"].Equals(this.request["cfg_action"]))
            { // Finally we verify the report is targetted for this module and be able to process it.
              if (this.option == "mux-lite")
              {
                this.multiplexerType = (string)message["mux_type"];
                this.multiplexerVersion =
                  string.Format("{0}.{1}.{2}.{3}",
                                (uint)message["vers_major"],
                                (uint)message["vers_minor"],
                                (uint)message["vers_rev"],
                                (uint)message["vers_build"]);
                successfulProbe((string)message["gw_model"]);
                DebugUtils.WriteLine("ProbeGateway", "Found a mux-lite: {0}, v{1}.",
                                     this.multiplexerType, this.multiplexerVersion);
              }
              else
                if (this.option == NetworkNames.Kinds.Ex4000)
                {
                  if ((string)message["cmd"] == "ex4000-rpt")
                  {
                    successfulProbe(NetworkNames.Kinds.Ex4000);
                    DebugUtils.WriteLine("ProbeGateway", "Found an Ex4000.");
                  }
                  else
                    if ((string)message["cmd"] == "ex6540-rpt")
                    {
                      // An ex6540-rpt whose out_fmt is "fa403" is an Ex6540; any other format is
                      // taken as an Ex6040B.
                      if ((string)message["out_fmt"] == "fa403")
                      {
                        successfulProbe(NetworkNames.Kinds.Ex6540);
                        DebugUtils.WriteLine("ProbeGateway", "Found an Ex6540.");
                      }
                      else
                      {
                        successfulProbe(NetworkNames.Kinds.Ex6040B);
                        DebugUtils.WriteLine("ProbeGateway", "Found an Ex6040B.");
                      }
                    }
                    else
                    {
                      failedProbe();
                      DebugUtils.WriteLine("ProbeGateway", "Unknown gateway found!");
                    }
                }
            }
        }
        // FA403, not a report
        if ((string)message["cmd"] == "fa403-sup")
        {
          successfulProbe(NetworkNames.Kinds.FA403);
          DebugUtils.WriteLine("ProbeGateway", "Found a FA403.");
        }
      }

      // Finish
      isAnyWorkDone.Add(done);
    }

    #endregion

    #region -- Callback Processing --

    private void notify(string type, bool success, string result, string notes)
    {
      // An empty type is silently dropped, so no event with an unknown key reaches the callback
      // table.
      if (type == string.Empty)
        return;

      ProbeGatewayEventInfo info = new ProbeGatewayEventInfo();
      info["type"] = type;
      info["success"] = success;
      info["result"] = result;
      info["notes"] = notes;
      this.events.Enqueue(info);
    }

    private void processCallback(List<bool> isAnyWorkDone)
    {
      bool done = false;

      if (this.events.Count > 0)
      {
        ProbeGatewayEventInfo info = this.events.Dequeue();
        string type = (string)info["type"];
        DebugUtils.WriteLine("ProbeGateway", "Callback for event: {0} was {1} for {2}. {3}",
                             info.Type, info.Success, info.Result, info.Notes);
        // Events for a type with no subscribers are dequeued and discarded, not kept for later
        // subscribers.
        ProbeGatewayEvent del = this.callbacks[type];
        if (del != null)
        {
          try { del.Invoke(this, info); }
          catch (Exception ex) { try { this.eventExceptionOccurred(this, ex); } catch { } }
          done = true;
        }
      }

      isAnyWorkDone.Add(done);
    }

    #endregion

    private static ProbeGatewayDefaults defaults = null;
    private bool isPending;
    private bool? isReady;
    private string gatewayModel;
    private string multiplexerType;
    private string multiplexerVersion;
    private string option;
    private bool isFa403Probed;
    private Message request;
    private int requestRetries;
    private ThreadSafeQueue<Message> incomingMessages;
    private ThreadSafeQueue<ProbeGatewayEventInfo> events;
    // Many callback values in the same class require many delegates
    private Dictionary<string, ProbeGatewayEvent> callbacks;
  }
}
