using System;
using System.IO;
using System.Collections.Generic;
using Zenvatec.EchoStream.Framework;
using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;


namespace Zenvatec.EchoStream.Framework.EndPoints
{
	/// <summary>
	/// This class manages a collection of analog sensors and serves as the base class for specific Analog models.
	/// </summary>
	public abstract class Analog : EndPoint
	{
		/// <summary>
		/// Replaced by subclass constructors after the base constructor runs, so the field lists
		/// read at run time are those of the concrete model.
		/// </summary>
		internal AnalogDefaults defaults;

		/// <summary>
		/// Filled on the network's state pass and drained on its callback pass, which keeps
		/// application callbacks out of message handling.
		/// </summary>
		internal ThreadSafeQueue<AnalogEventInfo> events;

		private Dictionary<string,AnalogEvent> callbacks;

		/// <summary>
		/// This inherited constructor sets up the internal data structures that track the events and callbacks handled by this endpoint.
		/// </summary>
		public Analog()
		{
			defaults = new AnalogDefaults();
			events = new ThreadSafeQueue<AnalogEventInfo>();
			callbacks = new Dictionary<string,AnalogEvent>();
			
			// Every event type needs a key here, because processCallback indexes the dictionary
			// directly and an absent type would throw KeyNotFoundException.
			callbacks[AnalogNames.Events.CheckedIn]                 = null;
			callbacks[AnalogNames.Events.ChannelOneHasChanged]      = null;
			callbacks[AnalogNames.Events.ChannelTwoHasChanged]      = null;
			callbacks[AnalogNames.Events.LowBatteryStatusChanged]   = null;
			callbacks[AnalogNames.Events.ResetStatusChanged]        = null;
			callbacks[AnalogNames.Events.AddedEndPoint]             = null;
			callbacks[AnalogNames.Events.RemovedEndPoint]           = null;
			
			// The state handlers are hooked to startup and shutdown, not attached here, so the
			// network reference can be set after construction.
			EndPointsChanged += new EndPointsChange(processEndPointsChange);
			StartupState     += new StartStopTask(setupState);
			ShutdownState    += new StartStopTask(teardownState);
		}		

		/// <summary>
		/// This function creates a sensor by kind without a physical network.  It is effectively an abstract reference and not much more.
		/// </summary>
		/// <param name="kind">This argument specified the kind of EndPoint to instantiate.</param>
		/// <returns>An EndPoint.</returns>
		public static Analog CreateByKind(string kind)
		{
			return CreateByKind(kind, null, null);
		}

		/// <summary>
		/// This function creates an EndPoint by kind without a previously specified collection of members.
		/// </summary>
		/// <param name="kind">This argument specified the kind of EndPoint to instantiate.</param>
		/// <param name="network">This argument specifies the Network (probably the Radio) to use to access the EndPoint.</param>
		/// <returns>An EndPoint.</returns>
		public static Analog CreateByKind(string kind, Network network)
		{
			return CreateByKind(kind, network, null);
		}

		/// <summary>
		/// This function creates an EndPoint by kind.
		/// </summary>
		/// <param name="kind">This argument specified the kind of EndPoint to instantiate.</param>
		/// <param name="network">This argument specifies the Network (probably the Radio) to use to access the EndPoint.</param>
		/// <param name="ids">This argument provides the Unique IDs for sensors to be added to the EndPoint.</param>/// <returns>An EndPoint.</returns>
		public static Analog CreateByKind(string kind, Network network, IEnumerable<uint> ids)
		{
			Analog point = null;

			// Only Ex1702 is recognised; any other kind, including Unknown, throws.
			if (kind == AnalogNames.Kinds.Ex1702)
			{
				point = new Ex1702();
			}
			else
			{
				throw new UnknownEndPointKindException(string.Format("Analog endpoint kind '{0}' is not known!",kind));
			}

			// A null network is allowed here, but setupState dereferences it, so one must be
			// assigned before startup.
			point.Network = network;

			if (ids != null)
			{
				point.ImportRange(ids);
			}

			return point;
		}

		/// <summary>
		/// This function creates a EndPoint from information previously saved using the Save method.
		/// </summary>
		/// <param name="data">This stream provides the information needed to create the EndPoint.</param>
		/// <param name="network">This argument specifies the Network (probably the Radio) to use to access the EndPoint.</param>
		/// <returns>An EndPoint.</returns>
		public static Analog CreateFromSavedState(Stream data, Network network)
		{
			Stream plain;
			
			try
			{
				// Any load failure is rewrapped so callers see a single exception type for a bad
				// saved state.
				plain = AppStorage.LoadStream(data);
			}
			catch (Exception x)
			{
				throw new InvalidSavedEndPointStateException("Unable to load the saved state! " + x.Message);
			}
			
			string kind = XmlSerialize.ReadName(plain);
			Analog point = CreateByKind(kind, network);
			
			// ReadName advanced the stream, so it is rewound for ImportState to read the whole
			// document again.
			plain.Seek(0,SeekOrigin.Begin);
			point.ImportState(plain);
			
			return point;
		}

		/// <summary>
		/// This function allows a command line utility (or other central device) to specify a collection of devices.
		/// </summary>
		/// <param name="ids">This argument represents a collection of devices to import.</param>
		public new void ImportRange(IEnumerable<uint> ids)
		{
			base.ImportRange(ids);
		}

		/// <summary>
		/// This function allows you to add individual devices.
		/// </summary>
		/// <param name="uniqueId">This argument specifies the Unique ID of the device to add.</param>
		public new void Add(uint uniqueId)
		{
			base.Add(uniqueId);
		}

		internal override void clearOtherFields(uint uniqueId,EndPointStatus status)
		{
			// Only the status fields are cleared; sensor readings and info fields keep their
			// values.
			foreach (string key in defaults.StatusFields)
			{
				status[key] = null;
			}
		}

		private void setupState()
		{
			network.RouteReceivedMessage += new MessageTask(processMessage);
			network.UpdateState          += new UpdateTask(processState);
			network.RunCallbacks         += new UpdateTask(processCallback);
		}

		private void teardownState()
		{
			// Removing a newly created delegate works because delegate equality compares target
			// and method, so the same handler is detached.
			network.RouteReceivedMessage -= new MessageTask(processMessage);
			network.UpdateState          -= new UpdateTask(processState);
			network.RunCallbacks         -= new UpdateTask(processCallback);
		}

		internal override EndPointStatus lookupStatus(uint uniqueId)
		{
			// An unknown device gets a fresh, unstored status, so reads return nulls rather than
			// throwing.
			if (! data.ContainsKey(uniqueId))
			{
				return new AnalogStatus();
			}
			
			return (AnalogStatus) data[uniqueId];
		}

		internal override EndPointStatus copyStatus(uint uniqueId)
		{
			AnalogStatus original = (AnalogStatus) lookupStatus(uniqueId);
			AnalogStatus copy;

			// The copy is taken under the same lock processState holds while updating, so readers
			// never see a half-updated status.
			lock (original)
			{
				copy = new AnalogStatus(original);
			}
			
			// An empty copy means the device is not tracked, and callers get null instead of an
			// empty status.
			if (copy.Count == 0)
			{ 
				return null;
			}
			
			return copy;
		}

		internal AnalogOptions copyOptions(uint uniqueId,Message message)
		{
			AnalogOptions copy = new AnalogOptions();
			
			// The source ids come first, then each option field is copied, with null where the
			// message lacks it.
			copy["src_uid"]     = uniqueId;
			copy["src_ser_num"] = Parser.SerialNumberFromUniqueId(uniqueId);
			
			foreach (string key in defaults.OptionFields)
			{
				copy[key] = message[key];
			}
			
			return copy;
		}

		private void processMessage(Message message)
		{
			// The handled messages must be rf-incoming and identified by uniqueId.
			
			if (! isRfIncomingMessage(message))
			{
				return;
			}
			
			uint uniqueId = (uint) message["src_uid"];
			
			// Potentially instigate adding this device if the network is registering, the message is a product message, and the reset flag is set.

			if (IsRegistering && isRfIncomingProductMessage(message))
			{
				// A missing reset flag counts as false, so only a product message with reset set
				// enrolls a device.
				if (((bool?) message["reset"]).GetValueOrDefault() == true)
				{
					endPointsToChange.Enqueue(new EndPointChange(uniqueId,message,AnalogNames.Events.AddedEndPoint));
					
					// Registration ends after the first qualifying device, so one registration
					// window adds at most one sensor.
					CancelRegistration();
				}
			}
		}

		internal void updateSensors(AnalogStatus status,Message message)
		{
			foreach (string key in defaults.Sensors)
			{
				status[key] = message[key];
			}
		}
		
		private void updateStatus(AnalogStatus status,Message message)
		{
			object inMessage;
			object inStatus;
			
			foreach (string key in defaults.StatusFields)
			{
				// A field absent from the message leaves the stored value untouched instead of
				// clearing it.
				inMessage = message[key];
				
				if (inMessage != null)
				{
					inStatus = status[key];  
					status[key] = inMessage;
					
					// Certain status flags are transistory and many immediately go false; this allows us to at
					// least inform the application even if the changer is missed between application poll times.
					
					if (defaults.TransitoryStatusFields.Contains(key))
					{
						// Delta flags notify on every true report even when the stored value was
						// already true, so each change is reported.
						if ((bool) inMessage)
						{
							// The field name doubles as the event type, which is why the status
							// field names match the event codes.
							notify(key,true,(uint?) status["src_uid"],key,string.Empty,null);
						}
					}
					
					// Otherwise, it reports a change only between multiple times the application polls.
					
					else if ((inStatus != null) && (! inStatus.Equals(inMessage)))
					{
						notify(key,true,(uint?) status["src_uid"],key,string.Empty,null);
					}
				}
			}
		}

		private void processEndPointsChange(EndPointChange change,bool success,string notes)
		{
			string type = string.Empty;
			
			// Any other change action is dropped without an event.
			if (change.Action == AnalogNames.Events.AddedEndPoint)
			{
				type = AnalogNames.Events.AddedEndPoint;
			}
			else if (change.Action == AnalogNames.Events.RemovedEndPoint)
			{
				type = AnalogNames.Events.RemovedEndPoint;
			}
			else
			{
				return;
			}
			
			// This allows the development of an admittedly ridiculous, but functional, options system that lets us pigback configuration parameters with the enrollment of new devices.
			
			AnalogOptions options = null;
			
			if (change.Message != null)
			{
				// Options only go with the event when the message sets options_here; otherwise the
				// event carries null options.
				if (((bool?) change.Message["options_here"]).GetValueOrDefault() == true)
				{
					options = copyOptions(change.UniqueId.Value,change.Message);
				}
			}

			// Indicate that we have added or removed an device and optionally attach configuration arguments for the device!
			
			notify(type,success,change.UniqueId,string.Empty,notes,options);
		}

		private void processState(List<bool> isAnyWorkDone)
		{
			bool isWork = false;
			
			// Examine messages

			if (incomingMessages.Count > 0)
			{
				// One message is handled per pass, and the network keeps calling while any handler
				// reports work.
				Message message = incomingMessages.Dequeue();
				uint uniqueId = (uint) message["src_uid"];
				AnalogStatus status = (AnalogStatus) lookupStatus(uniqueId);
				uint? statusId = (uint?) status["src_uid"];
				
				// This should not generally happen, but could if two sensors get the same product code.
				
				if (statusId == uniqueId)
				{
					MessageNames.Redundancies redundancy = evaluateMessageRedundancy(message);

					if (redundancy != MessageNames.Redundancies.CompletelyRedundant)
					{
						AnalogOptions options;
						
						lock (status)
						{
							// Info such as signal level and hop data is updated even for a
							// StrongerSignal duplicate, while readings and flags are not.
							updateInfo(status,message);
							
							// Do not bother double-processing data that is redundant.  Reject all completely
							// redundant messages and those we believe might be spoofed.

							if (redundancy != MessageNames.Redundancies.StrongerSignal)
							{
								updateSensors(status,message);
								updateStatus(status,message);
							}
						};
						
						options = null;
						
						if (((bool?) message["options_here"]).GetValueOrDefault() == true)
						{
							options = copyOptions(uniqueId,message);
						}
						
						// A check-in is raised for every message that is not completely redundant,
						// including StrongerSignal duplicates.
						notify(AnalogNames.Events.CheckedIn,true,uniqueId,null,string.Empty,options);
					}
				}
				
				isWork = true;
			}
			
			// Report if we did work

			isAnyWorkDone.Add(isWork);
		}

		internal void notify(string type,bool? success,uint? uniqueId,string field,string notes,AnalogOptions options)
		{
			// An empty type marks a change that should raise nothing.
			if (type == string.Empty)
			{
				return;
			}
			
			AnalogEventInfo eventInfo = new AnalogEventInfo();
			
			eventInfo["type"]    = type;
			eventInfo["success"] = success;
			eventInfo["field"]   = field;
			eventInfo["uid"]     = uniqueId;
			eventInfo["notes"]   = notes;
			eventInfo["options"] = options;

			// The status is copied so the callback sees the values as they were when the event was
			// queued, not later updates.
			AnalogStatus status = new AnalogStatus((AnalogStatus) lookupStatus(uniqueId.Value));
			
			eventInfo["status"]  = status;
			
			events.Enqueue(eventInfo);
		}

		private void processCallback(List<bool> isAnyWorkDone)
		{
			bool isWork = false;
			
			// Examine messages

			if (events.Count > 0)
			{
				AnalogEventInfo eventInfo = events.Dequeue();
				
				string type = (string) eventInfo["type"];
				
				DebugUtils.WriteLine("Analog","Callback for event: {0} was {1} for {2}. {3} {4}",new object[] {eventInfo.Type,eventInfo.Success,eventInfo.Field,eventInfo.Notes,eventInfo.Status});
				
				// Types queued only through notify with an unregistered key would throw here; each
				// type used must be in the constructor's list.
				AnalogEvent callback = callbacks[type];
				
				if (callback	!= null)
				{
					try
					{
						callback(this,eventInfo);
					}
					catch (Exception x)
					{
						try
						{
							// An application handler's exception goes to the exception event, and
							// a failure there is swallowed so the callback loop keeps running.
							eventExceptionOccurred(this,x);
						}
						catch
						{
						}
					}
					
					// Work is reported only when a handler ran; an event with no subscriber is
					// dequeued and discarded.
					isWork = true;
				}
			}
			
			// Report if we did work

			isAnyWorkDone.Add(isWork);
		}

		/// <summary>
		/// This function provides access to a status object containing the sensor's detailed status.
		/// </summary>
		/// <param name="uniqueId">This argument specifies the device of interest.</param>
		/// <returns></returns>
		public AnalogStatus Status(uint uniqueId)
		{
			return (AnalogStatus) copyStatus(uniqueId);
		}

		/// <summary>
		/// This function provides information about the sensor's sensor data format.
		/// </summary>
		/// <param name="uniqueId">This argument specifies the device of interest.</param> 
		/// <returns>The sensor data format is returned.</returns>
		public string SensorDataFormat(uint uniqueId)
		{
			// These getters read the live status without a lock, so a value may be read during an
			// update.
			return (string) lookupStatus(uniqueId)["ana_format"];
		}
		
		
		/// <summary>
		/// This function provides information about the sensor's Channel One state.
		/// </summary>
		/// <returns>The Channel One state is returned.</returns>
		public float? ChannelOne(uint uniqueId)
		{
			return (float?) lookupStatus(uniqueId)["ana_ch1"];
		}
		
		/// <summary>
		/// This function provides information about the sensor's Channel Two state.
		/// </summary>
		/// <returns>The Channel Two state is returned.</returns>
		public float? ChannelTwo(uint uniqueId)
		{
			return (float?) lookupStatus(uniqueId)["ana_ch2"];
		}
		
		/// <summary>
		/// This function provides information about whether the sensor's Channel One has changed since the status was last polled.
		/// </summary>
		/// <returns></returns>
		public bool? HasChannelOneChanged(uint uniqueId)
		{
			return (bool?) lookupStatus(uniqueId)["delta_ch1"];
		}
		
		/// <summary>
		/// This function provides information about whether the sensor's Channel Two has changed since the status was last polled.
		/// </summary>
		/// <returns></returns>
		public bool? HasChannelTwoChanged(uint uniqueId)
		{
			return (bool?) lookupStatus(uniqueId)["delta_ch2"];
		}
		
		/// <summary>
		/// This function provides information about whether the sensor has a low battery.
		/// </summary>
		/// <returns></returns>
		public bool? IsLowBattery(uint uniqueId)
		{
			return (bool?) lookupStatus(uniqueId)["low_bat"];
		}
		
		/// <summary>
		/// This function provides information about whether the sensor has lost power since the status was last polled.
		/// </summary>
		/// <returns></returns>
		public bool? IsReset(uint uniqueId)
		{
			return (bool?) lookupStatus(uniqueId)["reset"];
		}
		
		private void addCallback(string type,AnalogEvent callback)
		{
			lock (callbacks)
			{
				// Combine and Remove accept null, so the null entries from the constructor need no
				// special case.
				callbacks[type] = (AnalogEvent) Delegate.Combine(callbacks[type],callback);
			}
		}

		private void removeCallback(string type,AnalogEvent callback)
		{
			lock (callbacks)
			{
				callbacks[type] = (AnalogEvent) Delegate.Remove(callbacks[type],callback);
			}
		}

		/// <summary>
		/// This event is fired when the sensor's Channel One has changed since the last status poll.
		/// </summary>
		public event AnalogEvent ChannelOneHasChanged
		{
			add
			{
				addCallback(AnalogNames.Events.ChannelOneHasChanged,value);
			}
			
			remove
			{
				removeCallback(AnalogNames.Events.ChannelOneHasChanged,value);
			}
		}

		/// <summary>
		/// This event is fired when the sensor's Channel Two has changed since the last status poll.
		/// </summary>
		public event AnalogEvent ChannelTwoHasChanged
		{
			add
			{
				addCallback(AnalogNames.Events.ChannelTwoHasChanged,value);
			}
			
			remove
			{
				removeCallback(AnalogNames.Events.ChannelTwoHasChanged,value);
			}
		}

		/// <summary>
		/// This event is fired when the sensor's battery status has changed since the last poll.
		/// </summary>
		public event AnalogEvent LowBatteryStatusChanged
		{
			add
			{
				addCallback(AnalogNames.Events.LowBatteryStatusChanged,value);
			}
			
			remove
			{
				removeCallback(AnalogNames.Events.LowBatteryStatusChanged,value);
			}
		}
		
		/// <summary>
		/// This event is fired when the sensor has reset since the last poll.
		/// </summary>
		public event AnalogEvent ResetStatusChanged
		{
			add
			{
				addCallback(AnalogNames.Events.ResetStatusChanged,value);
			}
			
			remove 
			{
				removeCallback(AnalogNames.Events.ResetStatusChanged,value);
			}
		}

		/// <summary>
		/// This event is fired when the sensor has checked in.
		/// </summary>
		public event AnalogEvent CheckedIn
		{
			add
			{
				addCallback(AnalogNames.Events.CheckedIn,value);
			}
			
			remove 
			{
				removeCallback(AnalogNames.Events.CheckedIn,value);
			}
		}

		/// <summary>
		/// This event is fired when the application has requested that the network add an device and a response has been received.
		/// </summary>
		public event AnalogEvent AddedEndPoint
		{
			add
			{
				addCallback(AnalogNames.Events.AddedEndPoint,value);
			}
			
			remove 
			{
				removeCallback(AnalogNames.Events.AddedEndPoint,value);
			}
		}

		/// <summary>
		/// This event is fired when the application has requested that the network remove an device and a response has been received.
		/// </summary>
		public event AnalogEvent RemovedEndPoint
		{
			add
			{
				addCallback(AnalogNames.Events.RemovedEndPoint,value);
			}
			
			remove 
			{
				removeCallback(AnalogNames.Events.RemovedEndPoint,value);
			}
		}
	}
}
