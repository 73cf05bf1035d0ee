/*
 * Runs security sensor end points. It builds the right model from a kind name or a saved state,
 * keeps each device's status as reported by the network, and turns field changes, check-ins and
 * add or remove results into handler calls. After startup, three network handlers share the work.
 * processMessage adds a device seen with reset during registration. processState takes one queued
 * message per call and updates that device's status. processCallback takes one queued event per
 * call and runs the handlers stored for its type. The model's defaults decide which fields are
 * kept, and the polling methods read single fields directly.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	public abstract class Security : EndPoint
	{
		#region Internal Data
		
		/// <summary>
		/// Replaced by each model constructor after this base constructor runs. Its StatusFields
		/// list decides which fields clearOtherFields clears and which fields updateStatus copies.
		/// </summary>
		internal SecurityDefaults defaults;
		/// <summary>
		/// Filled by notify and drained one entry per call by processCallback, so events raised
		/// during a status update reach handlers later, on the callback pass.
		/// </summary>
		internal ThreadSafeQueue<SecurityEventInfo> events;
		
		#endregion
		/// <summary>
		/// Maps an event type to its combined handlers. The keys are fixed in the constructor, and
		/// a type that is not a key makes the indexer throw KeyNotFoundException in addCallback,
		/// removeCallback and processCallback.
		/// </summary>
		private Dictionary<string, SecurityEvent> callbacks;
		
		#region Constructors
		
	/// <summary>
	/// Every key starts with a null handler so that lookups succeed before anyone subscribes. The
	/// startup and shutdown handlers wired at the end attach this end point's handlers to the
	/// network and detach them again.
	/// </summary>
	public Security() : base()
		{
			defaults = new SecurityDefaults();
			
			events = new ThreadSafeQueue<SecurityEventInfo>();
			
			callbacks = new Dictionary<string, SecurityEvent>();
			callbacks["alarm_a"] = null;
			callbacks["alarm_b"] = null;
			callbacks["alarm_c"] = null;
			callbacks["alarm_d"] = null;
			callbacks["alarm_reed"] = null;
			callbacks["clean_me"] = null;
			callbacks["eol_tamper"] = null;
			callbacks["low_bat"] = null;
			callbacks["reset"] = null;
			callbacks["tamper"] = null;
			callbacks["check-in"] = null;
			callbacks["add"] = null;
			callbacks["remove"] = null;
			
			EndPointsChanged += processEndPointsChange;
			
			StartupState += setupState;
			ShutdownState += teardownState;
		}
		
		#endregion
		
		#region Import Logic
		
		/// <summary>
		/// Passes null for both the network and the id list, so the end point starts detached with
		/// nothing imported.
		/// </summary>
		public static Security CreateByKind(string kind)
		{
			return Security.CreateByKind(kind, null, null);
		}
		
		public static Security CreateByKind(string kind, Network network)
		{
			return Security.CreateByKind(kind, network, null);
		}
		
		// Create a device based on its actual kind. The end point instance's parent one is
		// replaced.
		public static Security CreateByKind(
			string kind,
			Network network,
			IEnumerable<uint> ids)
		{
			// Compares kind against each known name in turn, and the first match picks the model.
			// A kind that matches none throws UnknownEndPointKindException before any network is
			// set.
			Security endpoint = null;
			
			if (kind == SecurityNames.Kinds.Ex1210)
			{
				endpoint = new Ex1210();
			}
			else if (kind == SecurityNames.Kinds.Ex1210EOL)
			{
				endpoint = new Ex1210EOL();
			}
			else if (kind == SecurityNames.Kinds.Ex1210SK)
			{
				endpoint = new Ex1210SK();
			}
			else if (kind == SecurityNames.Kinds.Ex1210W)
			{
				endpoint = new Ex1210W();
			}
			else if (kind == SecurityNames.Kinds.Ex1212)
			{
				endpoint = new Ex1212();
			}
			else if (kind == SecurityNames.Kinds.Ex1215)
			{
				endpoint = new Ex1215();
			}
			else if (kind == SecurityNames.Kinds.Ex1215EOL)
			{
				endpoint = new Ex1215EOL();
			}
			else if (kind == SecurityNames.Kinds.Ex1215W)
			{
				endpoint = new Ex1215W();
			}
			else if (kind == SecurityNames.Kinds.Ex1215WEOL)
			{
				endpoint = new Ex1215WEOL();
			}
			else if (kind == SecurityNames.Kinds.Ex1216)
			{
				endpoint = new Ex1216();
			}
			else if (kind == SecurityNames.Kinds.Ex1223D)
			{
				endpoint = new Ex1223D();
			}
			else if (kind == SecurityNames.Kinds.Ex1223S)
			{
				endpoint = new Ex1223S();
			}
			else if (kind == SecurityNames.Kinds.Ex1223SK)
			{
				endpoint = new Ex1223SK();
			}
			else if (kind == SecurityNames.Kinds.Ex1224)
			{
				endpoint = new Ex1224();
			}
			else if (kind == SecurityNames.Kinds.Ex1224_ON)
			{
				endpoint = new Ex1224_ON();
			}
			else if (kind == SecurityNames.Kinds.Ex1233D)
			{
				endpoint = new Ex1233D();
			}
			else if (kind == SecurityNames.Kinds.Ex1233S)
			{
				endpoint = new Ex1233S();
			}
			else if (kind == SecurityNames.Kinds.Ex1235D)
			{
				endpoint = new Ex1235D();
			}
			else if (kind == SecurityNames.Kinds.Ex1235S)
			{
				endpoint = new Ex1235S();
			}
			else if (kind == SecurityNames.Kinds.Ex1236D)
			{
				endpoint = new Ex1236D();
			}
			else if (kind == SecurityNames.Kinds.Ex1238D)
			{
				endpoint = new Ex1238D();
			}
			else if (kind == SecurityNames.Kinds.Ex1240)
			{
				endpoint = new Ex1240();
			}
			else if (kind == SecurityNames.Kinds.Ex1242)
			{
				endpoint = new Ex1242();
			}
			else if (kind == SecurityNames.Kinds.Ex1247)
			{
				endpoint = new Ex1247();
			}
			else if (kind == SecurityNames.Kinds.Ex1249)
			{
				endpoint = new Ex1249();
			}
			else if (kind == SecurityNames.Kinds.Ex1254)
			{
				endpoint = new Ex1254();
			}
			else if (kind == SecurityNames.Kinds.Ex1260)
			{
				endpoint = new Ex1260();
			}
			else if (kind == SecurityNames.Kinds.Ex1261)
			{
				endpoint = new Ex1261();
			}
			else if (kind == SecurityNames.Kinds.Ex1262)
			{
				endpoint = new Ex1262();
			}
			else if (kind == SecurityNames.Kinds.Ex1265)
			{
				endpoint = new Ex1265();
			}
			else if (kind == SecurityNames.Kinds.Ex1941)
			{
				endpoint = new Ex1941();
			}
			else if (kind == SecurityNames.Kinds.FA223S)
			{
				endpoint = new FA223S();
			}
			else if (kind == SecurityNames.Kinds.FA223D)
			{
				endpoint = new FA223D();
			}
			else if (kind == SecurityNames.Kinds.FA203S)
			{
				endpoint = new FA203S();
			}
			else if (kind == SecurityNames.Kinds.FA203D)
			{
				endpoint = new FA203D();
			}
			else if (kind == SecurityNames.Kinds.FA205S)
			{
				endpoint = new FA205S();
			}
			else if (kind == SecurityNames.Kinds.FA205D)
			{
				endpoint = new FA205D();
			}
			else if (kind == SecurityNames.Kinds.FA204)
			{
				endpoint = new FA204();
			}
			else if (kind == SecurityNames.Kinds.FA210)
			{
				endpoint = new FA210();
			}
			else if (kind == SecurityNames.Kinds.FA210M)
			{
				endpoint = new FA210M();
			}
			else if (kind == SecurityNames.Kinds.FA210W)
			{
				endpoint = new FA210W();
			}
			else if (kind == SecurityNames.Kinds.FA206I)
			{
				endpoint = new FA206I();
			}
			else if (kind == SecurityNames.Kinds.FA206B)
			{
				endpoint = new FA206B();
			}
			else if (kind == SecurityNames.Kinds.FA206C)
			{
				endpoint = new FA206C();
			}
			else if (kind == SecurityNames.Kinds.FA206DS)
			{
				endpoint = new FA206DS();
			}
			else if (kind == SecurityNames.Kinds.FA206S)
			{
				endpoint = new FA206S();
			}
			else if (kind == SecurityNames.Kinds.FA202)
			{
				endpoint = new FA202();
			}
			else if (kind == SecurityNames.Kinds.FA207)
			{
				endpoint = new FA207();
			}
			else if (kind == SecurityNames.Kinds.FA209)
			{
				endpoint = new FA209();
			}
			else if (kind == SecurityNames.Kinds.FA250)
			{
				endpoint = new FA250();
			}
			else
			{
				throw new UnknownEndPointKindException(
					string.Format(
						"Security endpoint kind '{0}' is not known!",
						kind));
			}
			
			// Assigned after construction, so every model gets its network the same way. Ids are
			// imported only when a list is given; a null list imports nothing.
			endpoint.Network = network;
			
			if (ids != null)
			{
				endpoint.ImportRange(ids);
			}
			
			return endpoint;
		}
		
		// Create a new end point from a saved state. The end point's parent is set to the
		// specified network.
		public static Security CreateFromSavedState(Stream data, Network network)
		{
			Stream loaded;
			try
			{
				// Any failure while loading is rethrown as InvalidSavedEndPointStateException with
				// the original message appended. Failures in the steps after this block are not
				// wrapped.
				loaded = AppStorage.LoadStream(data);
			}
			catch (Exception e)
			{
				throw new InvalidSavedEndPointStateException(
					"Unable to load the saved state! " + e.Message);
			}
			
			// The stored name picks the model, so the state must name a kind CreateByKind knows,
			// or it throws.
			string kind = XmlSerialize.ReadName(loaded);
			
			Security endpoint = Security.CreateByKind(kind, network);
			
			// ReadName has read from the stream, so it is rewound here for ImportState to parse
			// the whole state from the start.
			loaded.Seek(0, SeekOrigin.Begin);
			
			endpoint.ImportState(loaded);
			
			return endpoint;
		}
		
		/// <summary>
		/// Public wrapper over the base import; Add below does the same for a single id.
		/// </summary>
		public void ImportRange(IEnumerable<uint> ids)
		{
			base.ImportRange(ids);
		}
		
		public void Add(uint uniqueId)
		{
			base.Add(uniqueId);
		}
		
		// Clear fields other than the uniqueId.
		internal override void clearOtherFields(uint uniqueId, EndPointStatus status)
		{
			// Clear each supported client field.
			foreach (string token in defaults.StatusFields)
			{
				// Only the model's status fields are set to null. src_uid and other entries are
				// left in place.
				status[token] = null;
			}
		}
		
		#endregion
		
		#region Runtime Logic
		
		// Process start-up logic.
		private void setupState()
		{
			// teardownState must remove these same three handlers, or the network keeps calling
			// this end point after shutdown.
			network.RouteReceivedMessage += processMessage;
			network.UpdateState += processState;
			network.RunCallbacks += processCallback;
		}
		
		// Process shutdown logic.
		private void teardownState()
		{
			network.RouteReceivedMessage -= processMessage;
			network.UpdateState -= processState;
			network.RunCallbacks -= processCallback;
		}
		
		// Access a device status the end point has observed from the network, if any so far.
		internal override EndPointStatus lookupStatus(uint uniqueId)
		{
			// An unknown id gets a fresh empty status that is not stored in data, so its fields
			// read as null and nothing written to it is kept.
			if (!data.ContainsKey(uniqueId)) return new SecurityStatus();
			
			return (SecurityStatus)data[uniqueId];
		}
		
		// Get a copy of a device status the end point has observed from the network.
		internal override EndPointStatus copyStatus(uint uniqueId)
		{
			SecurityStatus status = (SecurityStatus)lookupStatus(uniqueId);
			SecurityStatus copy;
			
			// The lock matches the one processState takes on the same object while updating it.
			// For an unknown id, the lock is on the throwaway empty status.
			lock (status)
			{
				// For an unknown id the copy is empty, and the check below turns that into null,
				// so Status returns null rather than an empty status.
				copy = new SecurityStatus(status);
			}
			
			// Return null if the unique-id was not previously known.
			if (copy.Count == 0) return null;
			
			return copy;
		}
		
		// Route an incoming message
		private void processMessage(Message message)
		{
			// Only RF incoming messages count. This handler only adds devices during registration
			// and leaves status updates to processState.
			if (!isRfIncomingMessage(message)) return;
			
			uint uniqueId = (uint)message["src_uid"];
			
			// Add end point if appropriate.
			if (IsRegistering && isRfIncomingProductMessage(message))
			{
				// The add is queued only when reset is present and true; null or false leaves
				// registration open. Registration is then cancelled right after the first such
				// device is queued.
				bool? reset = (bool?)message["reset"];
				if (reset.GetValueOrDefault() && reset.HasValue)
				{
					endPointsToChange.Enqueue(
						new EndPointChange(uniqueId,
						                   message,
						                   "add"));
					
					CancelRegistration();
				}
			}
		}
		
		// Update the saved state with fields within the message.
		private void updateStatus(SecurityStatus status, Message message)
		{
			object newValue;
			object oldValue;
			
			// Update status fields
			foreach (string token in defaults.StatusFields)
			{
				// A field missing from the message reads as null and is skipped, so the stored
				// value stays.
				newValue = message[token];
				if (newValue != null)
				{
					// An event fires only when one non-null value changes to another. For example,
					// tamper going from false to true raises a tamper event, while the first value
					// ever stored (null to false) is saved silently.
					oldValue = status[token];

					status[token] = newValue;
					
					// Notify when a value has changed
					if (oldValue != null && !oldValue.Equals(newValue))
					{
						// The field name is also the event type, so it must be a callbacks key.
						notify(token, true, (uint?)status["src_uid"], token, string.Empty);
					}
				}
			}
		}
		
		/// <summary>
		/// Only add and remove results become events; any other action returns without notifying.
		/// The success flag and notes are passed on unchanged.
		/// </summary>
		private void processEndPointsChange(EndPointChange change, bool success, string notes)
		{
			string type = string.Empty;
			
			if (change.Action == "add")
			{
				type = "add";
			}
			else if (change.Action == "remove")
			{
				type = "remove";
			}
			else
			{
				return;
			}
			
			notify(type, success, change.UniqueId, string.Empty, notes);
		}
		
		// Process updates to the saved state with messages that need to be routed.
		private void processState(List<bool> isAnyWorkDone)
		{
			bool isAnyWorkDoneNow = false;
			
			if (incomingMessages.Count > 0)
			{
				// Each call handles at most one queued message and appends exactly one flag to
				// isAnyWorkDone.
				Message next = incomingMessages.Dequeue();
				
				uint uniqueId = (uint)next["src_uid"];
				
				// For an id with no stored status, the fresh status has no src_uid, so existingId
				// is null, the comparison below is false, and messages from unknown devices are
				// dropped.
				SecurityStatus state = (SecurityStatus)lookupStatus(uniqueId);
				
				// Does the saved state already contain a value for this end point?
				uint? existingId = (uint?)state["src_uid"];
				
				// If the source unique-id contained in the incoming message
				// is the same as the source unique-id in the device status map...
				if (existingId == uniqueId)
				{
					MessageNames.Redundancies redundancy =
						evaluateMessageRedundancy(next);
					
					// A completely redundant message changes nothing and raises no check-in.
					if (redundancy != MessageNames.Redundancies.CompletelyRedundant)
					{

						// Update all of the values.
						lock(state)
						{
							updateInfo(state, next);
							
							// For StrongerSignal only updateInfo runs, so status fields and their
							// change events are untouched; any other non-redundant kind updates
							// both.
							if (redundancy != MessageNames.Redundancies.StrongerSignal)
							{
								updateStatus(state, next);
							}
						}
						
						// Raised once per accepted message, after the lock is released and after
						// any field events that updateStatus queued.
						notify("check-in",
						       true, uniqueId, null, string.Empty);
					}
				}
				
				// Counts as work whenever a message was dequeued, even one that was then ignored.
				isAnyWorkDoneNow = true;
			}
			
			isAnyWorkDone.Add(isAnyWorkDoneNow);
		}
		
		internal void notify(string type, bool? success, uint? uniqueId, string field, string notes)
		{
			// An empty type raises nothing.
			if (type == string.Empty) return;
			
			SecurityEventInfo info = new SecurityEventInfo();
			
			info["type"] = type;
			info["success"] = success;
			info["field"] = field;
			info["uid"] = uniqueId;
			info["notes"] = notes;
			
			// The event carries a new SecurityStatus built from the stored one at this moment.
			// uniqueId must be non-null, or reading Value throws InvalidOperationException.
			SecurityStatus status =
				new SecurityStatus((SecurityStatus)lookupStatus(uniqueId.Value));
			
			info["status"] = status;
			
			events.Enqueue(info);
		}
		private void processCallback(List<bool> isAnyWorkDone)
		{
			bool isAnyWorkDoneNow = false;
			
			if (events.Count > 0)
			{
				// One event per call. It is dequeued even when no handler is registered, so events
				// without subscribers are dropped.
				SecurityEventInfo next = events.Dequeue();
				
				string type = (string)next["type"];

				DebugUtils.WriteLine("Security", "Callback for event: {0} was {1} for {2}. {3} {4}",
					next.Type, next.Success, next.Field, next.Notes, next.Status);
				
				// Throws KeyNotFoundException for a type that was not added as a key in the
				// constructor.
				SecurityEvent callback = callbacks[type];
				
				if (callback != null)
				{
					// A handler's exception is passed to eventExceptionOccurred, and anything that
					// throws in turn is swallowed, so a failing handler does not stop the callback
					// pass.
					try
					{
						callback(this, next);
					}
					catch (Exception e)
					{
						try
						{
							eventExceptionOccurred(this, e);
						}
						catch
						{
						
						}
					}
					
					// Work is reported only when a handler ran; a dropped event reports false.
					isAnyWorkDoneNow = true;
				}
			}
			
			isAnyWorkDone.Add(isAnyWorkDoneNow);
		}
		
		#endregion
		
		#region Polling Logic
		
		public SecurityStatus Status(uint uniqueId)
		{
			// Returns a new SecurityStatus built under lock, or null for an unknown id.
			return (SecurityStatus)copyStatus(uniqueId);
		}
		
		public bool? IsEndOfLineTampered(uint uniqueId)
		{
			// These Is methods read the stored status directly, without copying or locking. Each
			// returns null when the device is unknown or the field has not been reported,
			// including fields the model's defaults do not list.
			return (bool?)lookupStatus(uniqueId)["eol_tamper"];
		}
		
		public bool? IsCleaningNeeded(uint uniqueId)
		{
			return (bool?)lookupStatus(uniqueId)["clean_me"];
		}
		
		public bool? IsAlarmD(uint uniqueId)
		{
			return (bool?)lookupStatus(uniqueId)["alarm_d"];
		}
		
		public bool? IsAlarmC(uint uniqueId)
		{
			return (bool?)lookupStatus(uniqueId)["alarm_c"];
		}
		
		public bool? IsAlarmB(uint uniqueId)
		{
			return (bool?)lookupStatus(uniqueId)["alarm_b"];
		}
		
		public bool? IsAlarmA(uint uniqueId)
		{
			return (bool?)lookupStatus(uniqueId)["alarm_a"];
		}
		
		public bool? IsAlarmReed(uint uniqueId)
		{
			return (bool?)lookupStatus(uniqueId)["alarm_reed"];
		}
		
		public bool? IsLowBattery(uint uniqueId)
		{
			return (bool?)lookupStatus(uniqueId)["low_bat"];
		}
		
		public bool? IsTampered(uint uniqueId)
		{
			return (bool?)lookupStatus(uniqueId)["tamper"];
		}

		public bool? IsReset(uint uniqueId)
		{
			return (bool?)lookupStatus(uniqueId)["reset"];
		}
		
		#endregion
		
		#region Callback Logic
		
		private void addCallback(string type, SecurityEvent callback)
		{
			lock (callbacks)
			{
				// Delegate combine: the first subscriber replaces the null placeholder. Removing
				// the last one sets the entry back to null, which processCallback treats as having
				// no handler; the key itself stays.
				callbacks[type] += callback;
			}
		}
		
		private void removeCallback(string type, SecurityEvent callback)
		{
			lock (callbacks)
			{
				callbacks[type] -= callback;
			}
		}
		
		/// <summary>
		/// Each event accessor stores handlers under its matching callbacks key instead of in a
		/// backing delegate field.
		/// </summary>
		public event SecurityEvent EndOfLineTamperStatusChanged
		{
			add
			{
				addCallback("eol_tamper", value);
			}
			remove
			{
				removeCallback("eol_tamper", value);
			}
		}
		
		public event SecurityEvent CleaningNeededStatusChanged
		{
			add
			{
				addCallback("clean_me", value);
			}
			remove
			{
				removeCallback("clean_me", value);
			}
		}
		
		public event SecurityEvent AlarmDStatusChanged
		{
			add
			{
				addCallback("alarm_d", value);
			}
			remove
			{
				removeCallback("alarm_d", value);
			}
		}
		
		public event SecurityEvent AlarmCStatusChanged
		{
			add
			{
				addCallback("alarm_c", value);
			}
			remove
			{
				removeCallback("alarm_c", value);
			}
		}
		
		public event SecurityEvent AlarmBStatusChanged
		{
			add
			{
				addCallback("alarm_b", value);
			}
			remove
			{
				removeCallback("alarm_b", value);
			}
		}
		
		public event SecurityEvent AlarmAStatusChanged
		{
			add
			{
				addCallback("alarm_a", value);
			}
			remove
			{
				removeCallback("alarm_a", value);
			}
		}
		
		public event SecurityEvent AlarmReedStatusChanged
		{
			add
			{
				addCallback("alarm_reed", value);
			}
			remove
			{
				removeCallback("alarm_reed", value);
			}
		}
		
		public event SecurityEvent LowBatteryStatusChanged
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
		
		public event SecurityEvent TamperStatusChanged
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
		
		public event SecurityEvent ResetStatusChanged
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
		
		/// <summary>
		/// check-in, add and remove are not status fields. They are raised by processState and
		/// processEndPointsChange.
		/// </summary>
		public event SecurityEvent CheckedIn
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
		
		public event SecurityEvent AddedEndPoint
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
		
		public event SecurityEvent RemovedEndPoint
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
		
		#endregion
	}
}
