using System;
using System.IO;
using System.Xml;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Diagnostics;

using Zenvatec.EchoStream.Framework.Support;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Drivers;

namespace Zenvatec.EchoStream.Framework.Networks
{
	public abstract class Gateway : BasicDictionary<string>
	{
		//*************************************
		// Communication related data elements.
		#region Communication related data elements.

		//
		// Query processing related objects.
		//
		Message				query = new Message();
		string				queryResponse = string.Empty;
		int					queryRetries = 0;

		//
		// Use to direct messages after a filter.
		//

		MessageFilters		filters = new MessageFilters();

		//
		// If IExport, use this to signal that a export needs to be performed.
		//

		Stream exportStream = null;

		//
		// Object used to get/set defaults EntPointTypes.
		//

		GatewayDefaults		defaults = new GatewayDefaults();

		//
		// Gateway specific. Agnostic of framework or driver.
		//

		internal string					gatewayAck = string.Empty;
		internal string					gatewayNotAck = string.Empty;
		internal Dictionary<string,string>	queryResponses = new Dictionary<string,string>();

		//
		// Underlying driver (port).
		//

		Driver				driver = null;

		//
		// Multipler for timeout time.
		//

		double				timeoutMultiplier = 1.0;

		//
		// Used to indicate if messages with the 'msg_error' parameter should be logged to the system log.
		//
		internal bool			logNAcksToSystem = true;

		//
		// Input related properties.
		//

		List<byte>			inputBuf	 = new List<byte>();
		byte				inputCommand = 0;
		inputStates			inputState	 = inputStates.Idle;
		byte				inputLength	 = 0;
		List<byte>			inputMessage = new List<byte>();
		DateTime            inputWhen	 = DateTime.MinValue;
		int                 messageCheckSumErrors = 0;

		List<byte>			validCommandBytes = null;
		internal List<byte>	parseCommandBytes = null;

		enum inputStates
		{
			Idle,
			Length,
			Data,
			Checksum
		};

		//
		// Events.
		//

		GatewayExceptionEvent	fatalExceptionOccurred;
		internal GatewayExceptionEvent	eventExceptionOccurred;

		//
		// Messaging related queues.
		//

		ThreadSafeQueue<Message>			transmit;
		ThreadSafeQueue<GatewayEventInfo>	events;
		ThreadSafeQueue<MessageWithResponse>requests;
		ThreadSafeQueue<Message>			acks;
		ThreadSafeQueue<Message>			received;

		//
		// Delegate handlers.
		//

		MessageTask		checkOutgoingMessage;
		MessageTask		routeReceivedMessage;
		StartStopTask	startupState;
		UpdateTask		updateState;
		StartStopTask	shutdownState;
		UpdateTask		runCallbacks;

		//
		// Background thread related properties.
		//

		List<Thread>		threads = new List<Thread>();
		EventLog			systemErrors = null;

		//
		// Redundancy related properties.
		//

		double									redundantMessageWindow = 0;
		Dictionary<uint,MessagesRedundantInfo>	redundantMessages = new Dictionary<uint,MessagesRedundantInfo>();
		bool									redundantMessagesWithFirstHop = false;
		MessageNames.Redundancies				redundantMessagesThreshold = MessageNames.Redundancies.StrongerSignal;

		//
		// Other stuff.
		//

		bool                isRunning = false;
		bool				isStopped = false;
		Exception			fatalException = null;
		Dictionary<string,GatewayEvent>	callbacks = new Dictionary<string,GatewayEvent>();
		#endregion
		//*************************************
		#region Init related functions.

		public Gateway()
		{
			//
			// Set defaults.
			//

			callbacks["msg-rcvd"] = null;
			callbacks["msg-sent"] = null;

			queryResponse = string.Empty;

            driver = null;
			
			// The buffer is sized at twice the maximum frame length, leaving room for bytes pushed
			// back by the parser on top of unread input.
			inputBuf.Capacity = (defaults.GatewayMessageLengthMaximum * 2);
            inputState = inputStates.Idle;
            inputMessage.Capacity = defaults.GatewayMessageLengthMaximum;
            inputCommand = 0;
			inputLength = 0;
			inputWhen = DateTime.MinValue;

			validCommandBytes = Zenvatec.EchoStream.Framework.Messages.Parser.ValidCommandBytes();
			parseCommandBytes = Zenvatec.EchoStream.Framework.Messages.Parser.ValidCommandBytes();

			gatewayAck = defaults.GatewayAck;
			gatewayNotAck = defaults.GatewayNotAck;
			queryResponses = defaults.QueryResponses;

			timeoutMultiplier = 1.0;
            logNAcksToSystem = true;

            threads = new List<Thread>();

			isRunning = false;
			isStopped = false;

			fatalException = null;

			//
			// Set up messaging related queues.
			//

			transmit = new ThreadSafeQueue<Message>();
            events = new ThreadSafeQueue<GatewayEventInfo>();
            requests = new ThreadSafeQueue<MessageWithResponse>();
            acks = new ThreadSafeQueue<Message>();
			received = new ThreadSafeQueue<Message>();

			//
			// Set up delegate handlers.
			//

			fatalExceptionOccurred += delegate (Gateway gateway, Exception exc) { };
			eventExceptionOccurred += delegate (Gateway gateway, Exception exc) { };
			checkOutgoingMessage += delegate (Message message) { };
			routeReceivedMessage += delegate (Message message) { };
			startupState += delegate() { };
			updateState += delegate (List<bool> isAnyWorkDone) { };
			shutdownState += delegate() { };
			runCallbacks += delegate (List<bool> isAnyWorkDone) { };

			//
			// Set up class level delegate handlers.
			//

			RouteReceivedMessage += new MessageTask(processMessage);
			UpdateState += new UpdateTask(processState);
			RunCallbacks += new UpdateTask(processCallback);

			//
			// Set up background thread related stuff.
			//

			systemErrors = new EventLog(defaults.GatewaySystemLog, System.Environment.MachineName, Info.Name + ".Networks");
		}

		//
		// This destructor is called when thats it.
		//

		~Gateway()
		{
			// The finalizer stops the worker threads if the owner never called Stop.
			Stop();
		}
		#endregion
		#region Import/Export related functions.

		public void RImportState(Stream state)
		{
			AppAccess.CheckAuthorization("raw-state");
			ImportState(state);
		}

		public void RExportState(Stream state)
		{
			AppAccess.CheckAuthorization("raw-state");
			ExportState(state);
		}

		internal void Serialize(XmlWriter xml)
		{
			xml.WriteStartElement(this.GetType().Name);

			this.serializeOtherData(xml);

			foreach (string key in this.Keys)
			{
				//
				// Start the entry node.
				//

				xml.WriteStartElement("Entry");

				//
				// Write the defining attribute.
				//

				xml.WriteAttributeString("Key", key);

				// Null values are written as an Entry with no ValueType. Deserialize turns an
				// empty Entry without ValueType back into null.
				if (data[key] != null)
				{
					if (data[key] is ValueType || data[key] is string)
					{
						xml.WriteAttributeString("ValueType", data[key].GetType().Name);
						xml.WriteString(data[key].ToString());
					}
					else
					{
						xml.WriteAttributeString("ValueType", data[key].GetType().Name);

						if (data[key] is Strings)
							((Strings)data[key]).Serialize(xml);

						if (data[key] is Uints)
							((Uints)data[key]).Serialize(xml);
					}
				}

				//
				// End the entry node.
				//

				xml.WriteEndElement();
			}
			
			xml.WriteEndElement();
		}

		//
		// Over-ride this method when you have other things to serialize.
		//

		internal virtual void serializeOtherData(XmlWriter xml)
		{
		}

		internal void Deserialize(XmlReader xml)
		{
			if (!XmlSerialize.VerifyReader(xml, this.ClassName, true))
                return;

			this.deserializeOtherData(xml);

			while (xml.ReadToFollowing("Entry"))
			{
				//
				// This gets the unique key for this dictionary entry.
				//

				if (xml.MoveToAttribute("Key"))
				{
					string key = xml.Value, valueType = string.Empty;

					if (xml.MoveToAttribute("ValueType"))
						valueType = xml.Value;

					xml.MoveToElement();

					// Types are matched by their short name as written by Serialize. A non-empty
					// element with an unknown ValueType is stored as null.
					if (xml.IsEmptyElement && valueType == string.Empty)
						data[key] = null;
					else
						if (valueType == typeof(string).Name)
						data[key] = xml.ReadString();
					else
						if (valueType == typeof(bool).Name)
						data[key] = Convert.ToBoolean(xml.ReadString());
					else
						if (valueType == typeof(uint).Name)
						data[key] = Convert.ToUInt32(xml.ReadString());
					else
						if (valueType == typeof(float).Name)
						data[key] = Convert.ToSingle(xml.ReadString());
					else
						if (valueType == typeof(DateTime).Name)
						data[key] = Convert.ToDateTime(xml.ReadString());
					else
					{
						//
						// Anticipate more than one child type of Message.
						//

						xml.ReadToDescendant(valueType);

						//
						// Find out which one it is and deserialize it.
						//

						object temp = null;

						if (valueType == typeof(Strings).Name)
						{
							temp = new Strings();
							((Strings)temp).Deserialize(xml.ReadSubtree());
						}
						else
							if (valueType == typeof(Uints).Name)
						{
							temp = new Uints();
							((Uints)temp).Deserialize(xml.ReadSubtree());
						}

						data[key] = temp;
					}
				}
			}
		}

		//
		// Over-ride this method when you have other things to de-serialize.
		//

		internal virtual void deserializeOtherData(XmlReader xml)
		{
		}

		//
		// Import and Export are here for pub/priv/whatever purposes.
		//

		public void Import(Stream state)
		{
			// Import requires a gateway that is not running and holds no data, so restored entries
			// never mix with live ones.
			if (IsRunning)
				throw new NetworkAlreadyRunningException("Can't restore saved state when gateway is already running!");

			if (data.Count > 0)
				throw new NotEmptyNetworkException("Can't restore saved state when end point is not empty!");

			Stream temp;

			try
			{
				temp = AppStorage.LoadStream(state);
			}
			catch (Exception exc)
			{
				throw new InvalidSavedNetworkStateException("Unable to load the saved state! " + exc.Message);
			}

			ImportState(temp);
		}

		internal void ImportState(Stream state)
		{
			try
			{
				CultureInfo culture;
				XmlReader reader = XmlSerialize.CreateReader(state, out culture);

				Deserialize(reader.ReadSubtree());

				XmlSerialize.CloseReader(reader, culture);
			}
			catch (Exception exc)
			{
				// A failed import marks the gateway stopped, so it cannot be started with partial
				// state.
				isStopped = true;

				throw new InvalidSavedNetworkStateException("Unable to import the saved state! " + exc.Message);
			}
		}

		public void Export(Stream state)
		{
			//
			// This method uses a memory stream so that partial exports are not written to the actual state file.
			//

			Stream temp = new MemoryStream();

			// While running, serialisation is handed to the state thread, and this call blocks
			// until that thread clears exportStream or the gateway stops.
			if (IsRunning)
			{
				//
				// Trigger an export in the gateway thread.
				//

				exportStream = temp;

				//
				// Then wait for done. The Processes will set this back to null when its done.
				//

				while(exportStream != null && IsRunning)
					Thread.Sleep(defaults.GatewaySleep);

				if (exportStream != null)
				{
					exportStream = null;
					throw new InvalidSavedNetworkStateException("Unable to export the state! Gateway stopped before the export completed.");
				}
			}
			else
				//
				// Just Do It!
				//

				ExportState(temp);

			try
			{
				AppStorage.SaveStream(state, temp);
			}
			catch (Exception exc)
			{
				throw new InvalidSavedNetworkStateException("Unable to save the state! " + exc.Message);
			}
		}

		internal void ExportState(Stream state)
		{
			try
			{
				CultureInfo culture;
				XmlWriter writer = XmlSerialize.CreateWriter(state, out culture);

				this.Serialize(writer);

				XmlSerialize.CloseWriter(writer, culture);
			}
			catch (Exception exc)
			{
				throw new InvalidSavedNetworkStateException("Unable to export the state! " + exc.Message);
			}
		}
		#endregion
		#region Start/Stop related functions.

		public Driver Driver
		{
			set
			{
				// The driver is fixed once the gateway has started or been stopped, because thread
				// names and timeouts depend on it.
				if (isStopped || IsRunning)
					throw new NetworkAlreadyRunningException("Can't change drivers after gateway is started!");

				this.driver = value;

				if (driver is SerialPort)
					this.TimeoutMultiplier = 1.0;

				else if (driver is NetworkSocket)
					this.TimeoutMultiplier = 2.5;
			}

			get
			{
				return this.driver;
			}
		}

		public double TimeoutMultiplier
		{
			set
			{
				// Values below 1.0 are refused, so timeouts can only be lengthened from the
				// defaults.
				if (value >= 1.0)
					this.timeoutMultiplier = value;
				else
					throw new ArgumentOutOfRangeException("Timeout multipler must be 1.0 or greater!");
			}

			get
			{
				return this.timeoutMultiplier;
			}
		}

		public void Start()
		{
			// A gateway that has been stopped, including one stopped by a failed import, cannot be
			// started again.
			if (isStopped)
				throw new NetworkNotRunningException("Cannot restart stopped gateway!");

			if (driver == null || !driver.IsReady)
				throw new ConnectionNotOpenException("Driver is not ready for reading/writing!");

			if (!isRunning)
				startup();
		}

		public bool IsRunning
		{
			get
			{
				return (isRunning && !isStopped);
			}
		}

		public void Stop()
		{
			if (IsRunning)
				shutdown();
		}

		public Exception StopReason
		{
			get
			{
				if (isStopped)
					return this.fatalException;
				else
					return null;
			}
		}
		#endregion
		#region Background Thread startup/shutdown related functions.

		private String threadName(string name)
		{
			return string.Format("{0}({1},{2})", ClassName, this.driver.Device, name);
		}

		void startup()
		{
			//
			// Prepare background threads.
			//

			Thread receive = new Thread(new ThreadStart(backgroundTask));
			receive.Name = threadName("receive");

			threads.Add(receive);

			Thread transmit = new Thread(new ThreadStart(backgroundTask));
			transmit.Name = threadName("transmit");

			threads.Add(transmit);

			Thread state = new Thread(new ThreadStart(backgroundTask));
			state.Name = threadName("state");

			threads.Add(state);

			Thread events = new Thread(new ThreadStart(backgroundTask));
			events.Name = threadName("events");

			threads.Add(events);

			//
			// Do initializations and prepare read stuff.
			//

			this.startupState();

			// Stale bytes in the driver are discarded before the receive thread starts, so parsing
			// begins on fresh input.
			this.driver.Flush();

			//
			// Start background threads.
			//

			foreach (Thread thread in threads)
			{
				// Background threads do not keep the process alive if Stop is never called.
				thread.IsBackground = true;
				thread.Start();
			}

			//
			// Get this ball rolling.
			//

			isRunning = true;
		}

		internal void checkRunning()
		{
			if (!IsRunning)
				throw new NetworkNotRunningException("Gateway is not running yet! Operation not allowed!");
		}

		void shutdown()
		{
			//
			// If the logging interval is too long, a shutdown can take a while.
			//

			isStopped = true;

			//
			// Request to shutdown the background thread(s).
			//

			foreach (Thread thread in threads)
			{
				//
				// Prevent a deadlock of event state when event callback wants to close the gateway instance.
				//

				if (thread.Name == Thread.CurrentThread.Name)
					continue;

				try
				{
					thread.Join();
				}
				catch {}
			}
		}
		#endregion

		#region Data Accessing functions.

		//
		// This is used to do any special processing to different function call tables.
		//

		internal virtual void makeUpdates(string key, Object value)
		{
		}

		public int MessageCheckSumErrors
		{
			get
			{
				return this.messageCheckSumErrors;
			}
		}

		public override Object this[string key]
		{
			get
			{
				// Strings and Uints values are returned as copies, so callers cannot change the
				// stored state through the returned object.
				object temp = base[key];

				//
				// value is NULL if key ot found.
				//

				if (temp is Strings)
					return new Strings((Strings)temp);

				if (temp is Uints)
					return new Uints((Uints)temp);

				return temp;
			}

			set
			{
				// Setting a value only passes it to makeUpdates. The dictionary itself is not
				// written here.
				checkRunning();
				makeUpdates(key, value);
			}
		}

		public void SetFilters(string market)
		{
			this.SetFilters(market, string.Empty);
		}

		public void SetFilters(string market, string productModelNumber)
		{
			lock(this.filters)
			{
				if (!this.filters.ContainsKey(market))
					this.filters[market] = new Strings();

				if (productModelNumber != string.Empty)
					this.filters[market].Add(productModelNumber);
			}
		}

		public void UnsetFilters()
		{
			this.UnsetFilters(string.Empty, string.Empty);
		}

		public void UnsetFilters(string market)
		{
			this.UnsetFilters(market, string.Empty);
		}

		public void UnsetFilters(string market, string productModelNumber)
		{
			lock(this.filters)
			{
				// An empty market clears all filters, which again allows every message.
				if (market == string.Empty)
					this.filters = new MessageFilters();
				else
				{
					if (this.filters.ContainsKey(market))
					{
						// Removing a product that is not listed removes the whole market entry.
						// Removing the last product also drops the market, which then allows
						// nothing from it while other filters exist.
						if (productModelNumber != string.Empty && this.filters[market].Contains(productModelNumber))
						{
							this.filters[market].Remove(productModelNumber);

							if (filters[market].Count == 0)
								this.filters.Remove(market);
						}
						else
							this.filters.Remove(market);
					}
				}
			}
		}

		public void ConfigRedundantMessageScreening(double window, MessageNames.Redundancies threshold, bool firstHops)
		{
			this.redundantMessageWindow = window;
			this.redundantMessagesThreshold = threshold;
			this.redundantMessagesWithFirstHop = firstHops;
		}

		public Message ReceiveMessage()
		{
			checkRunning();

			// An empty Message, not null, is returned when nothing has been received.
			if (this.received.Count > 0)
				return this.received.Dequeue();
			else
				return new Message();
		}

		public void FlushMessages()
		{
			checkRunning();
			this.received.Clear();
		}

		public void SendMessage(Message message)
		{
			checkRunning();

			// Invalid messages are reported asynchronously through "msg-sent" with result "parser"
			// and are never queued.
			if (!message.Check())
			{
				notify("msg-sent", false, (uint?)message["dst_uid"], "parser", message, "Message is invalid! " + message.ErrorMessage);
				return;
			}

			//
			// Run the user code for checking allowing messages. This is a new method to make
			// sure that it is being called from the correct thread.
			//

			this.checkOutgoingMessage(message);

			//
			// Check that message is still valid to transmit.
			//

			if (message.Status != "unauth")
				this.TransmitMessage(message);
			else
			{
				message.Status = "failed";
				notify("msg-sent", false, (uint?)message["dst_uid"], "failed", message, "Can't send this message!");
			}
		}

		/// <summary>
		/// Handles ack/nak message checking.
		/// </summary>
		/// <param name="message">Message to transmit.</param>
		internal void TransmitMessage(Message message)
		{
			string cmd = (string)message["cmd"];

			// Commands with a special expected reply wait for that reply. All others wait for the
			// generic gateway ack.
			if (this.queryResponses.ContainsKey(cmd))
				this.TransmitMessage(message, queryResponses[cmd]);
			else
				this.TransmitMessage(message, this.gatewayAck);
		}

		/// <summary>
		/// Allows for a special ack response.
		/// </summary>
		/// <param name="message">Message to transmit.</param>
		/// <param name="response">The ACK string.</param>
		internal void TransmitMessage(Message message, string response)
		{
			message.Status = "unsent";
			this.requests.Enqueue(new MessageWithResponse(message, response));
		}
		#endregion

		#region Low Level Data Reader and Writer functions.

		/// <summary>
		/// This serves pushed-back bytes before new driver input. When fewer bytes are buffered
		/// than requested, the buffer is drained and only the shortfall is read from the driver, so
		/// the result may be shorter than length.
		/// </summary>
		private byte[] getInputBytes(int length)
		{
			if (length <= 0)
				return new byte[0];

			else if (this.inputBuf.Count == 0)
				return this.driver.Read(length);

			else if (length > inputBuf.Count)
			{
				inputBuf.AddRange(driver.Read(length - inputBuf.Count));

				byte[] temp = inputBuf.ToArray();
				inputBuf.Clear();

				return temp;
			}

			else
			{
				byte[] temp = inputBuf.GetRange(0, length).ToArray();
				inputBuf.RemoveRange(0, length);

				return temp;
			}
		}

		private void putInputBytes(byte[] bytes)
		{
			// Pushed-back bytes go in front of anything already buffered, so they are read again
			// before newer input.
			this.inputBuf.InsertRange(0, bytes);
		}

		//
		// Techinically this is a message state machine.
		//

		private bool receiveCheck()
		{
			bool isAnyWorkDone = false;

			//
			// Read a single byte at a time.
			//

			byte[] input = getInputBytes(1);

			if (input.Length > 0)
			{
				this.inputWhen = DateTime.Now;
				isAnyWorkDone = true;
			}
			else
			{
				// If no byte has arrived within the byte timeout (scaled by TimeoutMultiplier), a
				// partly read frame is abandoned. The next byte is then treated as a new command
				// byte.
				if (this.inputWhen.AddMilliseconds((double)defaults.GatewayByteTimeout * TimeoutMultiplier) < DateTime.Now)
					this.inputState = inputStates.Idle;

				return isAnyWorkDone;
			}

			// The parser handles one byte per state step, except in the Data state, which reads
			// the rest of the body in a single call.
			if (this.inputState == inputStates.Idle)
			{
				this.inputMessage.Clear();
				this.inputLength = 0;
				this.inputCommand = 0;

				this.inputCommand = input[0];

				// Bytes that are not known command bytes are dropped one at a time while Idle.
				// This is how the parser skips noise until a frame start.
				if (this.validCommandBytes.Contains(this.inputCommand))
				{
					this.inputMessage.Add(this.inputCommand);
					this.inputState = inputStates.Length;

					DebugUtils.WriteLine("Gateway", "Received command byte: {0:x2}", this.inputCommand);
				}
				else
				{
					DebugUtils.WriteLine("Gateway", "Invalid command byte: {0:x2}", this.inputCommand);
				}
			}

			else if (this.inputState == inputStates.Length)
			{
				this.inputLength = input[0];

				if (inputLength < defaults.GatewayMessageLengthMinimum || inputLength > defaults.GatewayMessageLengthMaximum)
				{
					//
					// Revert back both input command and length bytes.
					//

					putInputBytes(input);
					this.inputState = inputStates.Idle;

					DebugUtils.WriteLine("Gateway", "Invalid length byte: {0:x2}", this.inputLength);
				}
				else
				{
					this.inputMessage.Add(inputLength);

					DebugUtils.WriteLine("Gateway", "Received length byte: {0:x2}", this.inputLength);

					// A length equal to the minimum means the frame has no data bytes, so the next
					// byte is already the checksum.
					if (this.inputLength == defaults.GatewayMessageLengthMinimum)
						this.inputState = inputStates.Checksum;
					else
						this.inputState = inputStates.Data;
				}
			}

			else if (this.inputState == inputStates.Data)
			{
				this.inputMessage.AddRange(input);
				this.inputMessage.AddRange(getInputBytes(this.inputLength - this.inputMessage.Count));

				// The check is ">=" rather than "==" because the driver read may return fewer
				// bytes than asked. In that case the state stays at Data and the next byte
				// continues the same frame.
				if (this.inputMessage.Count >= this.inputLength)
					this.inputState = inputStates.Checksum;
			}

			else if (this.inputState == inputStates.Checksum)
			{
				this.inputMessage.Add(input[0]);

				if (Message.CheckMessageString(this.inputMessage))
				{
					// parseCommandBytes is a separate list from validCommandBytes, so derived
					// gateways can narrow which commands are decoded. Frames that are valid but
					// not in this list are passed on as raw messages without decoding.
					if (this.parseCommandBytes.Contains(this.inputCommand))
					{
						this.adjustMessage(this.inputMessage);

						Message message = Message.CreateFromString(this.inputMessage.ToArray());

						message = this.transformMessage(message);

						DebugUtils.WriteLine("Gateway", "Msg xformed: {0}", message);

						if (message.Status == "parser")
						{
							LogSystemEvent("parser", message, "Messaged failed to parse because of: " + message.ErrorMessage);

							//
							// Bad things happen here.
							//

							DebugUtils.WriteLine("Gateway", "Message was corrupted due to: {0}", message.ErrorMessage);
						}
						else
							this.routeReceivedMessage(message);
					}

					//
					// Raw message type of give raw message event.
					//

					else
					{
						Message message = Message.CreateFromString(this.inputMessage.ToArray(), false);

						this.routeReceivedMessage(message);
					}
				}
				else
				{
					//
					// If checksum is bad, bring back only the command byte. This allows back to back messages to still be parsed.
					//

					this.putInputBytes(this.inputMessage.GetRange(1, this.inputMessage.Count-1).ToArray());

					this.messageCheckSumErrors ++;
				}

				this.inputState = inputStates.Idle;
			}

			return isAnyWorkDone;
		}

		bool transmitCheck()
		{
			if (this.transmit.Count == 0)
				return false;

			Message message = this.transmit.Dequeue();
			List<byte> buffer = new List<byte>(message.String);

			if (!message.Check())
				return true;

			this.finalizeMessage(buffer);

			// A frame that cannot be completed is marked "failed" without writing. The state
			// thread then reports it as too short or too long.
			if (!Message.UpdateMessageString(buffer))
			{
				message.Status = "failed";
				return true;
			}

			//
			// This is a background thread!!!
			//

			message.Status  = "pending";
			
			this.driver.Write(buffer.ToArray());

			return true;
		}

		#endregion

		/// <summary>
		/// Allow the derived instances to adjust the bytes of an outgoing message before it is written.
		/// </summary>
		/// <param name="message">Message bytes to adjust.</param>
		internal virtual void finalizeMessage(List<byte> message)
		{
		}

		/// <summary>
		/// Allow the derived instances to adjust the bytes of an incoming message before it is parsed.
		/// </summary>
		/// <param name="message">Message bytes to adjust.</param>
		internal virtual void adjustMessage(List<byte> message)
		{
		}

		/// <summary>
		/// Allow the derived instances to transform messages that they understand to a more generic form that the
		/// rest of the world knows.
		/// </summary>
		/// <param name="message">Message to transform.</param>
		/// <returns>Transformed message.</returns>
		internal virtual Message transformMessage(Message message)
		{
			return message;
		}

		/// <summary>
		/// Handles incoming messages.
		/// </summary>
		/// <param name="message">Message that was received.</param>
		void processMessage(Message message)
		{
			//
			// Check for acks and nacks to pass on to send message code.
			//

			if (((string)message["cmd"]) == this.queryResponse || ((string)message["cmd"]) == this.gatewayNotAck)
			{
				this.acks.Enqueue(message);
				message.Status = "processed";
			}

			//
			// Was previously processed in this method.
			//
			
			else if (message.Status == "processed")
			{
				return;
			}

			//
			// Filter message before forwarding to the framework.
			//

			else
			{
				// Messages without "src_market" bypass both the filters and the redundancy
				// screening.
				if (message["src_market"] != null)
				{
					bool isAllowed;

					lock(this.filters)
					{
						// An empty filter set allows everything. A listed market with no product
						// numbers allows every product of that market; otherwise the product must
						// be listed.
						isAllowed = (this.filters.Count == 0 || (this.filters.ContainsKey((string)message["src_market"]) && (this.filters[(string)message["src_market"]].Count <= 0 || this.filters[(string)message["src_market"]].Contains((string)message["product"]))));
					}

					if (!isAllowed)
						return;

					MessageNames.Redundancies redundancy;

					if (this.redundantMessagesWithFirstHop)
						redundancy = Message.MessageRedundancyWithFirstHop(message, redundantMessages, redundantMessageWindow);
					else
						redundancy = Message.MessageRedundancy(message, redundantMessages, redundantMessageWindow);

					// Messages more redundant than the configured threshold are dropped before any
					// event is raised.
					if (redundancy > this.redundantMessagesThreshold)
						return;
				}

				notify("msg-rcvd", true, (uint?)message["src_uid"], "rcvd", message, string.Empty);
			}
		}

		/// <summary>
		/// Background threads only.
		/// </summary>
		void backgroundTask()
		{
			string name = Thread.CurrentThread.Name;

			ThreadTask thread;

			// Each thread picks its loop by searching its own name for the role word given in
			// startup, so the role names there and here must match.
			if (name.Contains("receive"))
				thread = new ThreadTask(receiveCheck);

			else if (name.Contains("transmit"))
				thread = new ThreadTask(transmitCheck);
			
			else if (name.Contains("state"))
				thread = new ThreadTask(stateCheck);
			
			else if (name.Contains("events"))
				thread = new ThreadTask(eventCheck);
			
			else
				throw new UnknownNetworkThreadException(String.Format("Unknown task '{0}'!", name));

			while(true)
			{
				try
				{
					// The task is called again immediately while it reports work done. Otherwise
					// the thread sleeps GatewaySleep between polls.
					while(thread())
					{
						if (isStopped)
							break;
					}
				}
				catch (Exception exc)
				{
					//
					// Prevent re-executing this exception handler.
					//

					if (this.fatalException != null)
						break;

					DebugUtils.WriteLine(name, "Fatal exception occurred: {0}", exc);

					this.fatalException = exc;

					//
					// Notify consumer application.
					//

					try
					{
						fatalExceptionOccurred(this, exc);
					}
					catch {}

					//
					// Trigger a shutdown. This thread will be killed by state class.
					//

					shutdown();
				}

				if (isStopped)
					break;

				Thread.Sleep(defaults.GatewaySleep);
			}

			//
			// This is to allow state specific shutdown to get called without another thread being used.
			//

			if (name.Contains("state"))
				shutdownState();
		}

		/// <summary>
		/// State machine related.
		/// </summary>
		/// <returns>Whether to immediately look for more work.</returns>
		bool stateCheck()
		{
			List<bool> isAnyWorkDone = new List<bool>();

			this.updateState(isAnyWorkDone);

			foreach(bool result in isAnyWorkDone)
				if (result)
					return true;

			return false;
		}

		/// <summary>
		/// Nak portable messages that do not have a known product number.
		/// </summary>
		/// <param name="message">Query message.</param>
		/// <returns>Whether to NAK.</returns>
		bool isUserMessage(Message message)
		{
			//
			// We don't want to allow users to send Acks/Nacks from fail/rejected/timeouts of gateway messages.
			//

			Message test = Message.CreateFromMessage(message);

			this.checkOutgoingMessage(test);

			if (test.Status == "unauth")
				return false;
			else
				return true;
		}

		/// <summary>
		/// Processes incoming messages.
		/// </summary>
		/// <param name="isAnyWorkDone">If any work was done in this call (has immediate retry longevity).</param>
		void processState(List<bool> isAnyWorkDone)
		{
			bool result = false;

			//
			// Perform an export when requested.
			//

			if (exportStream != null)
			{
				ExportState(exportStream);
				exportStream = null;
			}

			//
			// Check if it is time to send a new request.
			//

			if (query["cmd"] == null)
			{
				//
				// Check for pending request(s) to do.
				//

				if (requests.Count > 0)
				{
					//
					// Get the next item in the queue.
					//

					MessageWithResponse request = requests.Dequeue();

					//
					// Track the query we are looking for.
					//

					query = request.Message;
					queryResponse = request.Response;

					//
					// Send the query to the gateway.
					//

					transmit.Enqueue(query);

					DebugUtils.WriteLine("Gateway", "Sending to gateway: {0} -- Expected response: {1}", query, queryResponse);

					queryRetries = 0;

					result = true;
				}
			}

			//
			// Check if last query has been sent.
			//

			else if (query.Status != "unsent")
			{
				if (query.Status == "pending")
				{
					//
					// Check if query needs to be retried.
					//

					// The timeout is measured from the query's last status change. With
					// GatewayCommandRetries N, a query is written at most N + 1 times before it is
					// given up as "timeout".
					if (query.LastChanged.AddMilliseconds((double)defaults.GatewayTimeout * TimeoutMultiplier) < DateTime.Now)
					{
						result = true;

						if (queryRetries < defaults.GatewayCommandRetries)
						{
							query.Status = "unsent";
							transmit.Enqueue(query);

							DebugUtils.WriteLine("Gateway", "Time out, retransmitting.");

							queryRetries ++;
						}

						else
						{

							query.Status = "timeout";

							DebugUtils.WriteLine("Gateway", "Gateway timed out in response.");

							if (isUserMessage(query))
								notify("msg-sent", false, (uint?)query["dst_uid"], query.Status, query, "Gateway will not respond to this message!");

							query = new Message();
							queryResponse = string.Empty;
						}
					}
				}

				//
				// The other two period checks failed, failures.
				//

				else
				{
					string error = string.Empty;

					if (query.Status == "parser")
						error = "Message failed to parse because of: " + query.ErrorMessage;

					else if (query.Status == "failed")
						error = "Message was too short or too long " + String.Format("({0} bytes)", query.String.Length) + "to be sent!";

					else
						error = "Message aborted due to '" + query.Status + "'!";

					query.Status = "failed";

					LogSystemEvent("abort", query, error);

					DebugUtils.WriteLine("Gateway", "Failed due to {0}.", error);

					if (isUserMessage(query))
							notify("msg-sent", false, (uint?)query["dst_uid"], query.Status, query, "Failed to send this message!");

					query = new Message();
					queryResponse = string.Empty;
				}
			}

			//
			// Check if a query has been responded to.
			//

			if (acks.Count > 0)
			{
				Message temp = acks.Dequeue();
				result = true;
				
				DebugUtils.WriteLine("Gateway", "Processing @ {0}.{1}: {2}", DateTime.Now.Second, DateTime.Now.Millisecond, temp);
				
				//
				// Query could have timed out already.
				//

				if (query["cmd"] != null && query.Status == "pending")
				{
					//
					// Successful response.
					//

					if (((string)temp["cmd"]) == this.queryResponse)
					{
						query.Status = "sent";

						DebugUtils.WriteLine("Gateway", "Gateway acked message.");

						if (isUserMessage(query))
							notify("msg-sent", true, (uint?)query["dst_uid"], "sent", query, null);

						query = new Message();
						this.queryResponse = string.Empty;
					}

					//
					// Unsuccessful response, nak.
					//

					else
					{
						DebugUtils.WriteLine("Gateway", "Gateway rejected message due with: {0}", temp); 

						//
						// Bad xmit of msg to gateway gateway, resubmit.
						//

						if (defaults.GatewaySoftNotAcks.Contains((string)temp["msg_error"]) && queryRetries < defaults.GatewayCommandRetries)
						{
							this.query.Status = "unsent";
							transmit.Enqueue(query);

							DebugUtils.WriteLine("Gateway", "Retransmitting on soft-nak.");

							queryRetries ++;
						}

						//
						// Hard nak.
						//

						else
						{
							//
							// Get the error condition.
							//

							string error = (string)temp["msg_error"];
							// A nak without "msg_error" is reported as "parser".
							error = error == null ? "parser" : error;

							//
							// Error and message string.
							//

							string notes = string.Empty;

							//
							// Mux had a timeout due to not recieving an ACK from the gateway.
							//

							if (error == "mux-timeout")
							{
                                query.Status = "timeout";
								notes = "Gateway (via multiplexer) will not respond to this message!";
                            }

							//
							// Note that this is the mux's status and not the gw's.
							//

							else if (error == "mux-failed")
							{
                                query.Status = "failed";
                                notes = "Failed to send this message (via multiplexer)!";
                            }

							//
							// Message is connotation is obvious.
							//

							else
							{
                                query.Status = "rejected";
                                query.ErrorMessage = error;
                                notes = "Gateway will not send this message!";
							}

							//
							// Finish up.
							//

							DebugUtils.WriteLine("Gateway", "Giving up on hard-nak!");

							if (isUserMessage(query))
								notify("msg-sent", false, (uint?)query["dst_uid"], query.Status, query, notes);

							if (logNAcksToSystem && query.Status == "rejected")
								LogSystemEvent("nak", query, string.Format("Query was NAK'd due to {0}!", query.ErrorMessage));

							query = new Message();
							this.queryResponse = string.Empty;
						}
					}
				}
			}

			isAnyWorkDone.Add(result);
		}

		/// <summary>
		/// Exception event delegate.
		/// </summary>
		public event GatewayExceptionEvent EventExceptionOccurred
		{
			add
			{
				lock(this.eventExceptionOccurred)
					this.eventExceptionOccurred = (GatewayExceptionEvent)Delegate.Combine(value, this.eventExceptionOccurred);
			}

			remove
			{
				lock(this.eventExceptionOccurred)
					this.eventExceptionOccurred -= value;
			}
		}

		/// <summary>
		/// Fatal exception event delegate.
		/// </summary>
		public event GatewayExceptionEvent FatalExceptionOccurred
		{
			add
			{
				lock(this.fatalExceptionOccurred)
					this.fatalExceptionOccurred = (GatewayExceptionEvent)Delegate.Combine(value, this.fatalExceptionOccurred);
			}

			remove
			{
				lock(this.fatalExceptionOccurred)
					this.fatalExceptionOccurred -= value;
			}
		}

		internal event MessageTask CheckOutgoingMessage
		{
			add
			{
				lock(this.checkOutgoingMessage)
					this.checkOutgoingMessage = (MessageTask)Delegate.Combine(value, this.checkOutgoingMessage);
			}

			remove
			{
				lock(this.checkOutgoingMessage)
					this.checkOutgoingMessage -= value;
			}
		}

		internal event MessageTask RouteReceivedMessage
		{
			add
			{
				lock(this.routeReceivedMessage)
					this.routeReceivedMessage = (MessageTask)Delegate.Combine(value, this.routeReceivedMessage);
			}

			remove
			{
				lock(this.routeReceivedMessage)
					this.routeReceivedMessage -= value;
			}
		}

		/// <summary>
		/// Delegate handler for chained state functions.
		/// </summary>
		internal event UpdateTask UpdateState
		{
			add
			{
				lock(this.updateState)
					this.updateState = (UpdateTask)Delegate.Combine(this.updateState, value);
			}

			remove
			{
				lock(this.updateState)
					this.updateState = (UpdateTask)Delegate.Remove(this.updateState, value);
			}
		}

		/// <summary>
		/// Delegate handler for chained startup functions.
		/// </summary>
		internal event StartStopTask StartupState
		{
			add
			{
				lock(this.startupState)
					this.startupState = (StartStopTask)Delegate.Combine(this.startupState, value);
			}

			remove
			{
				lock(this.startupState)
					this.startupState = (StartStopTask)Delegate.Remove(this.startupState, value);
			}
		}

		/// <summary>
		/// Delegate handler for chained shutdown functions.
		/// </summary>
		internal event StartStopTask ShutdownState
		{
			add
			{
				lock(this.shutdownState)
					this.shutdownState = (StartStopTask)Delegate.Combine(this.shutdownState, value);
			}

			remove
			{
				lock(this.shutdownState)
					this.shutdownState = (StartStopTask)Delegate.Remove(this.shutdownState, value);
			}
		}

		/// <summary>
		/// Delegate handler for chained callback functions.
		/// </summary>
		internal event UpdateTask RunCallbacks
		{
			add
			{
				lock(this.runCallbacks)
					this.runCallbacks = (UpdateTask)Delegate.Combine(this.runCallbacks, value);
			}

			remove
			{
				lock(this.runCallbacks)
					this.runCallbacks = (UpdateTask)Delegate.Remove(this.runCallbacks, value);
			}
		}

		void notify(string type, bool success, uint? uniqueId, string result, Message message, string notes)
		{
			if (type == string.Empty)
				return;

			GatewayEventInfo temp = new GatewayEventInfo();

			temp["type"] = type;
			temp["success"] = success;
			temp["uid"] = uniqueId;
			temp["result"] = result;
			temp["message"] = message;
			temp["notes"] = notes;

			this.events.Enqueue(temp);
		}

		/// <summary>
		/// Add a message to the event log.
		/// </summary>
		/// <param name="type">drop, abort, parser, comm, etc.</param>
		/// <param name="message">The message impacted.</param>
		/// <param name="notes">Any notes.</param>
		internal void LogSystemEvent(string type, Message message, string notes)
		{
			byte[] bytes;

			if (message != null)
				bytes = message.String;
			else
				bytes = new byte[]{};

			//
			// Force a flush of these RF messages that are generated by all of the Pivot boxes
			// on a network in range of these particular components.
			//

			if (message != null && (string)message["cmd"] == "arb-rf-in" && ((string)message["msg_class"]) == "unknown")
				return;

			systemErrors.WriteEntry(string.Format("[{0}] {1}", type, notes), System.Diagnostics.EventLogEntryType.Warning, 0, 0, bytes);
		}

		bool eventCheck()
		{
			List<bool> isAnyWorkDone = new List<bool>();

			this.runCallbacks(isAnyWorkDone);

			foreach(bool result in isAnyWorkDone)
				if (result)
					return true;

			return false;
		}

		/// <summary>
		/// Does work for the event thread.
		/// </summary>
		/// <param name="isAnyWorkDone">Will do another iteration right away if needed.</param>
		void processCallback(List<bool> isAnyWorkDone)
		{
			bool result = false;

			if (events.Count > 0)
			{
				//
				// Form arguments for callback function.
				//

				GatewayEventInfo args = events.Dequeue();

				//
				// Call user defined callback.
				//

				string type = (string)args["type"];

				DebugUtils.WriteLine("Gateway", "Callback for event: {0} was {1}. {2} {3}", args.Type, args.Success, args.Notes, args.Message);

				// The callbacks entry is read without taking the callbacks lock.
				GatewayEvent callback = callbacks[type];

				if (callback != null)
				{
					try
					{
						callback(this, args);
					}
					catch(Exception exc)
					{
						try
						{
							eventExceptionOccurred(this, exc);
						}
						catch {}
					}

					result = true;
				}
				else if (type == "msg-rcvd")
				{
					this.received.Enqueue((Message)args["message"]);

					while (this.received.Count > defaults.GatewayReceivedMessageBufferLimit)
						this.received.Dequeue();

					result = true;
				}
			}

			isAnyWorkDone.Add(result);
		}

		void addCallback(string type, GatewayEvent callback)
		{
			lock(this.callbacks)
				this.callbacks[type] += callback;
		}

		void removeCallback(string type, GatewayEvent callback)
		{
			lock(this.callbacks)
				this.callbacks[type] -= callback;
		}

		/// <summary>
		/// Event related delegate.
		/// </summary>
		public event GatewayEvent MessageReceived
		{
			add
			{
				this.addCallback("msg-rcvd", value);
			}

			remove
			{
				this.removeCallback("msg-rcvd", value);
			}
		}

		/// <summary>
		/// Event related delegate.
		/// </summary>
		public event GatewayEvent MessageSent
		{
			add
			{
				this.addCallback("msg-sent", value);
			}

			remove
			{
				this.removeCallback("msg-sent", value);
			}
		}
	}
}
