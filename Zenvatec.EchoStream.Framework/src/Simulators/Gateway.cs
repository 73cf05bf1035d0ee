/*
 * Simulates a gateway device over a Driver connection, framing incoming bytes into request
 * messages and sending queued responses back out. Once a ready driver is assigned, Start launches
 * four background threads that share work only through thread-safe queues. The receive thread
 * parses bytes into requests. The state thread acknowledges and routes each request and moves
 * responses, one in flight at a time, into the transmit queue. The transmit thread writes them to
 * the driver, and the events thread runs user callbacks or buffers received messages for polling.
 * Stop or a fatal exception ends the gateway for good, and Export and Import save and restore its
 * dictionary as XML.
 */
using Zenvatec.EchoStream.Framework.Drivers;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Zenvatec.EchoStream.Framework.Simulators
{
    // This is the base for gateway device simulators. It runs background threads which receive, transmit and process messages, and raises events for received messages and for the delivery result of sent messages.

    public abstract class Gateway : BasicDictionary<string>
    {
        // These are the parameters that affect the operation of the gateway.
        private Message query = new Message();
        /// <summary>
        /// Static, so its field initializer runs before the instance initializers below that read
        /// ack and not-ack commands from it.
        /// </summary>
        private static GatewayDefaults defaults = new GatewayDefaults();
        /// <summary>
        /// Command value used for acknowledgments; validateMessage marks any caller message
        /// carrying it (or gatewayNotAck) as "unauth", so only the gateway itself can send one.
        /// </summary>
        internal string gatewayAck = defaults.GatewayAck;
        internal string gatewayNotAck = defaults.GatewayNotAck;
        /// <summary>
        /// Stays null until the Driver setter assigns it, and Start refuses to run without a driver
        /// that reports IsReady.
        /// </summary>
        private Driver driver = null;
        /// <summary>
        /// Scales the byte timeout in receiveCheck; the Driver setter picks a value by driver type
        /// and the property rejects anything below 1.0.
        /// </summary>
        private double timeoutMultiplier = 1.0;
        internal bool logNAcksToSystem = true;

        // These are the queues of work to be done by the background threads. 
        private ThreadSafeQueue<Message> transmit = new ThreadSafeQueue<Message>();
        /// <summary>
        /// Filled by notify and drained one item per pass by processCallback on the events thread,
        /// so callbacks never run on the thread that produced the event.
        /// </summary>
        private ThreadSafeQueue<GatewayEventInfo> events = new ThreadSafeQueue<GatewayEventInfo>();
        /// <summary>
        /// Messages waiting to go out; TransmitMessage adds them and processState moves only one at
        /// a time into transmit, waiting until the previous one has a final status.
        /// </summary>
        private ThreadSafeQueue<Message> responses = new ThreadSafeQueue<Message>();
        /// <summary>
        /// Complete frames parsed by the receive thread, handed to respondToMessage one per
        /// processState pass.
        /// </summary>
        private ThreadSafeQueue<Message> requests = new ThreadSafeQueue<Message>();
        /// <summary>
        /// Counts only messages that reached "sent" status in processState.
        /// </summary>
        internal uint messageCount = 0;

        // These are flags used to determine the overall gateway state.
        private bool isRunning = false;
        /// <summary>
        /// Once set it is never cleared, which is why a stopped, failed-import or fatally-failed
        /// gateway can't be started again.
        /// </summary>
        private bool isStopped = false;
        /// <summary>
        /// Holds received messages for ReceiveMessage only while no MessageReceived callback is
        /// registered, capped at GatewayReceivedMessageBufferLimit.
        /// </summary>
        private ThreadSafeQueue<Message> received = new ThreadSafeQueue<Message>();
        /// <summary>
        /// Bytes read from the driver but not yet consumed; putInputBytes pushes bytes back to its
        /// front so they are parsed again.
        /// </summary>
        private List<byte> inputBuf = new List<byte>();
        /// <summary>
        /// Current step of the receive state machine in receiveCheck; it is reset to Idle after
        /// every checksum byte, after a bad length, or after the byte timeout.
        /// </summary>
        private inputStates inputState = inputStates.Idle;
        /// <summary>
        /// Frame being assembled: command byte, length byte, data bytes, then checksum.
        /// </summary>
        private List<byte> inputMessage = null;
        private byte inputCommand = (byte)0;
        private byte inputLength = (byte)0;
        /// <summary>
        /// Time of the last byte read; when this is older than the scaled byte timeout, a partial
        /// frame is abandoned.
        /// </summary>
        private DateTime inputWhen = DateTime.MinValue;

        // Configuration of Transmit Bytes. Transmit commands includes: Command, Length, Data, Check Sum
        private List<byte> validCommandBytes = Parser.ValidCommandBytes();
        /// <summary>
        /// Frames whose command is in this list are fully parsed and transformed; any other valid
        /// command is built with parsing turned off.
        /// </summary>
        internal List<byte> parseCommandBytes = Parser.ValidCommandBytes();

        // These are the handlers invoked for fatal exceptions (which shut the gateway down), for exceptions raised by user event callbacks, and for the processing stages run by the background threads.

        private GatewayExceptionEvent fatalExceptionOccurred = delegate(Gateway gateway, Exception exc) { };
        /// <summary>
        /// Receives exceptions thrown by MessageReceived or MessageSent callbacks; exceptions
        /// thrown by its own handlers are swallowed.
        /// </summary>
        private GatewayExceptionEvent eventExceptionOccurred = delegate(Gateway gateway, Exception exc) { };

        /// <summary>
        /// These handlers start as empty anonymous delegates, so the background code can invoke
        /// them without checking for null.
        /// </summary>
        private MessageTask checkMessage = delegate(Message message) { };
        private MessageTask routeMessage = delegate(Message message) { };
        private StartStopTask startupState = delegate { };
        private UpdateTask updateState = delegate(List<bool> isAnyWorkDone) { };
        private StartStopTask shutdownState = delegate { };
        private UpdateTask runCallbacks = delegate(List<bool> isAnyWorkDone) { };

        // This is the list of background threads which will be dealing with the simulated gateway device. There are four that perform independent functions.

        private List<System.Threading.Thread> threads = new List<System.Threading.Thread>();
        /// <summary>
        /// Opened once in the constructor; LogSystemEvent writes parse failures and aborted sends
        /// to it as warnings.
        /// </summary>
        private EventLog systemErrors;

        #region Managed Gateway

        ///<summary>
        ///This is the base class constructor for all unique ID, managed simulators. It is responsible for setting up the static action procedures and opening the log for system errors.
        ///</summary>
        public Gateway()
        {
            // Seeds the only two event types; processCallback looks keys up directly, and
            // addCallback uses += on these null entries.
            callbacks["msg-rcvd"] = null;
            callbacks["msg-sent"] = null;

            // CheckMessage and RouteMessage put new handlers in front of the existing ones, so
            // handlers a subclass adds later run before these defaults, while UpdateState and
            // RunCallbacks append after them.
            CheckMessage += new MessageTask(validateMessage);
            RouteMessage += new MessageTask(processMessage);
            UpdateState += new UpdateTask(processState);
            RunCallbacks += new UpdateTask(processCallback);

            // Uses the configured log name on the local machine with a source built from the
            // framework name.
            systemErrors = new EventLog(defaults.GatewaySystemLog, Environment.MachineName, Info.Name + ".Simulators");
        }

        ///<summary>
        ///This destructor methid ties up any loose ends which may have been left over by the background theads.
        ///</summary>
        ~Gateway()
        {
            // Stop only shuts down when the gateway is running, so finalizing a never-started or
            // already-stopped gateway does nothing.
            Stop();
        }

        /// <summary>
        /// Writes one element named after the runtime type, then subclass data, then an Entry with
        /// a Key attribute for each dictionary key. Value types and strings become text. Strings
        /// and Uints values write their own child elements. A null value leaves the Entry with no
        /// ValueType, which Deserialize maps back to null.
        /// </summary>
        internal void Serialize(XmlWriter xml)
        {
            xml.WriteStartElement(GetType().Name);

            serializeOtherData(xml);

            foreach (string key in Keys)
            {
                xml.WriteStartElement("Entry");
                xml.WriteAttributeString("Key", key);

                if (data[key] != null)
                {
                    if (data[key] is ValueType || data[key] is string)
                    {
                        // ValueType holds the short type name (for example "Boolean" or "UInt32"),
                        // which Deserialize compares against typeof(...).Name.
                        xml.WriteAttributeString("ValueType", data[key].GetType().Name);
                        xml.WriteString(data[key].ToString());
                    }
                    else
                    {
                        // Other reference types get a ValueType but no content unless they are
                        // Strings or Uints, so they come back as null on Deserialize.
                        xml.WriteAttributeString("ValueType", data[key].GetType().Name);

                        if (data[key] is Strings)
                            ((Strings)data[key]).Serialize(xml);
                        else if (data[key] is Uints)
                            ((Uints)data[key]).Serialize(xml);
                    }
                }

                xml.WriteEndElement();
            }
            xml.WriteEndElement();
        }

        /// <summary>
        /// Hook for subclasses to write extra elements before the entries; the base writes nothing.
        /// </summary>
        internal virtual void serializeOtherData(XmlWriter xml)
        {
        }

        /// <summary>
        /// Reverses Serialize. Each Entry is restored by its ValueType: the string, bool, uint,
        /// float and DateTime names are converted from text, and Strings and Uints are read from
        /// their child element. Any other type name stores null.
        /// </summary>
        internal void Deserialize(XmlReader xml)
        {
            // Leaves the dictionary untouched when the reader is not accepted, which Import then
            // reports as an empty saved state.
            if (!XmlSerialize.VerifyReader(xml, ClassName, true))
                return;

            deserializeOtherData(xml);

            while (xml.ReadToFollowing("Entry"))
            {
                if (xml.MoveToAttribute("Key"))
                {
                    string key = xml.Value;
                    string valueType = string.Empty;

                    if (xml.MoveToAttribute("ValueType"))
                        valueType = xml.Value;

                    xml.MoveToElement();

                    // A self-closing Entry without ValueType is how Serialize writes a null value.
                    if (xml.IsEmptyElement && valueType == string.Empty)
                        data[key] = null;
                    else if (valueType == typeof(string).Name)
                        data[key] = xml.ReadString();
                    else if (valueType == typeof(bool).Name)
                        data[key] = Convert.ToBoolean(xml.ReadString());
                    else if (valueType == typeof(uint).Name)
                        data[key] = Convert.ToUInt32(xml.ReadString());
                    else if (valueType == typeof(float).Name)
                        data[key] = Convert.ToSingle(xml.ReadString());
                    else if (valueType == typeof(DateTime).Name)
                        data[key] = Convert.ToDateTime(xml.ReadString());
                    else
                    {
                        // Moves to the child element named after the type so the Strings or Uints
                        // reader gets only its own subtree.
                        xml.ReadToDescendant(valueType);

                        object value = null;

                        if (valueType == typeof(Strings).Name)
                        {
                            value = new Strings();
                            ((Strings)value).Deserialize(xml.ReadSubtree());
                        }
                        else if (valueType == typeof(Uints).Name)
                        {
                            value = new Uints();
                            ((Uints)value).Deserialize(xml.ReadSubtree());
                        }

                        data[key] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to read what serializeOtherData wrote; the base reads nothing.
        /// </summary>
        internal virtual void deserializeOtherData(XmlReader xml)
        {
        }

        /// <summary>
        /// Restores state only into a gateway that is not running and has no entries yet.
        /// </summary>
        internal void Import(Stream state)
        {
            if (IsRunning)
                throw new SimulatorAlreadyRunningException("Can't restore saved state when gateway is already running!");

            if (data.Count > 0)
                throw new NotEmptySimulatorException("Can't restore saved state when end point is not empty!");

            try
            {
                CultureInfo current;
                XmlReader xml = XmlSerialize.CreateReader(state, out current);

                Deserialize(xml.ReadSubtree());

                XmlSerialize.CloseReader(xml, current);
            }
            catch (Exception exc)
            {
                // A failed import marks the gateway stopped, so Start will throw afterwards and
                // the half-loaded instance can't run.
                isStopped = true; // Force to stop after bad import...
                throw new InvalidSavedSimulatorStateException("Unable to load the saved state! " + exc.Message);
            }

            // Reading nothing is rejected too, but unlike a parse failure it leaves the gateway
            // startable.
            if (data.Count == 0)
                throw new EmptySavedSimulatorStateException("Nothing restored, saved state is empty.");
        }

        /// <summary>
        /// Any failure while writing is rethrown as InvalidSavedSimulatorStateException with the
        /// original message appended.
        /// </summary>
        public void Export(Stream state)
        {
            try
            {
                CultureInfo current;
                XmlWriter xml = XmlSerialize.CreateWriter(state, out current);

                Serialize(xml);

                XmlSerialize.CloseWriter(xml, current);
            }
            catch (Exception exc)
            {
                throw new InvalidSavedSimulatorStateException("Unable to save the state! " + exc.Message);
            }
        }

        /// <summary>
        /// Can be changed only before Start and never after a stop. A SerialPort sets the timeout
        /// multiplier to 1 and a NetworkSocket to 2.5; any other driver type keeps the current
        /// multiplier.
        /// </summary>
        public Driver Driver
        {
            get
            {
                return driver;
            }
            set
            {
                if (isStopped || IsRunning)
                    throw new SimulatorAlreadyRunningException("Can't change drivers after gateway is started!");

                driver = value;

                if (driver is SerialPort)
                    TimeoutMultiplier = 1;
                else if (driver is NetworkSocket)
                    TimeoutMultiplier = 2.5;
            }
        }

        /// <summary>
        /// Values below 1.0 throw, so the byte timeout can only be stretched, never shortened.
        /// </summary>
        public double TimeoutMultiplier
        {
            get
            {
                return timeoutMultiplier;
            }
            set
            {
                if (value >= 1)
                    timeoutMultiplier = value;
                else
                    throw new ArgumentOutOfRangeException("Timeout multipler must be 1.0 or greater!");
            }
        }

        ///<summary>
        ///This method is used to start the gateway receiving and transmitting packets. Use this function after the driver has been assigned with an opened connection.
        ///</summary>
        ///<exception cref="SimulatorNotRunningException">When the gateway was already stopped.</exception>
        ///<exception cref="ConnectionNotOpenException">When the connection is not valid.</exception>
        public void Start()
        {
            // Checked first so a stopped gateway reports that it was stopped, even when its driver
            // is also unusable.
            if (isStopped)
                throw new SimulatorNotRunningException("Cannot restart stopped gateway!");

            if (driver == null || !driver.IsReady)
                throw new ConnectionNotOpenException("Driver is not ready for reading/writing!");

            // Calling Start again while running does nothing rather than starting a second set of
            // threads.
            if (!isRunning)
                startup();
        }

        ///<summary>
        ///This method returns if the gateway is currently running or not. The value is true when it is running, and false otherwise Use this to determine if the gateway can receive or transmit packets.
        ///</summary>
        public bool IsRunning
        {
            get
            {
                // False before Start, and also after Stop, a fatal background exception or a
                // failed Import.
                return isRunning && !isStopped;
            }
        }

        ///<summary>
        ///This is the method which is called to shutdown the gateway's operation. It will ask the four helper threads to stop and waits for them. The function will block until completed. Once stopped, the class cannot be restarted again.
        ///</summary>
        public void Stop()
        {
            // Does nothing when not running, so repeated calls and the finalizer are harmless.
            if (IsRunning)
                shutdown();
        }

        /// <summary>
        /// Returns the first fatal background exception once stopped; it is null after a normal
        /// Stop, and always null while running.
        /// </summary>
        public Exception StopReason
        {
            get
            {
                if (isStopped)
                    return fatalException;
                return null;
            }
        }

        ///<summary>
        ///This is the helper method used to append the device address to the name of the thread based on the type of thread it is. The returned value is the uniquely identifable name of the thread.
        ///</summary>
        ///<param name="name">This is the partial version of the thread name. It is the identifier of the work (receive, transmit, state, or events).</param>
        private string threadName(string name)
        {
            // The role word at the end matters because backgroundTask picks each thread's work by
            // searching its name, for example "Name(device,state)" runs stateCheck.
            return string.Format("{0}({1},{2})", ClassName, driver.Device, name);
        }

        ///<summary>
        ///This method is used to start the gateway's background threads which receive, transmit, process state and run event callbacks.
        ///</summary>
        private void startup()
        {
            // First prepare all the threads, assigning them to specific tasks and names. These will run as background tasks.

            System.Threading.Thread receive = new System.Threading.Thread(backgroundTask);
            // Each thread runs the same backgroundTask, which picks its work from this name.
            receive.Name = threadName("receive");
            threads.Add(receive);

            System.Threading.Thread transmit = new System.Threading.Thread(backgroundTask);
            transmit.Name = threadName("transmit");
            threads.Add(transmit);

            System.Threading.Thread state = new System.Threading.Thread(backgroundTask);
            state.Name = threadName("state");
            threads.Add(state);

            System.Threading.Thread events = new System.Threading.Thread(backgroundTask);
            events.Name = threadName("events");
            threads.Add(events);

            // Now start all the threads in the proper order.

            foreach (System.Threading.Thread thread in threads)
            {
                // Background threads don't keep the process alive if the owner never calls Stop.
                thread.IsBackground = true;
                thread.Start();
            }

            // Set only after all four threads are started; the threads themselves watch isStopped,
            // not isRunning.
            isRunning = true;
        }

        #endregion

        /// <summary>
        /// Guards the public operations so they throw unless the gateway was started and has not
        /// stopped.
        /// </summary>
        internal void checkRunning()
        {
            if (!IsRunning)
                throw new SimulatorNotRunningException("Gateway is not running yet! Operation not allowed!");
        }

        /// <summary>
        /// Sets isStopped first so every loop in backgroundTask exits, then waits for each thread.
        /// The current thread is skipped because a background thread calls this after a fatal
        /// exception, and joining itself would never return.
        /// </summary>
        private void shutdown()
        {
            isStopped = true;

            foreach (System.Threading.Thread thread in threads)
            {
                if (thread.Name != System.Threading.Thread.CurrentThread.Name)
                {
                    try
                    {
                        thread.Join();
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// The indexer setter forwards writes here; the base ignores them, so values change only
        /// where a subclass overrides this.
        /// </summary>
        internal virtual void makeUpdates(string key, object value)
        {
        }

        public override object this[string key]
        {
            get
            {
                // Strings and Uints values are handed out as new objects built from the stored
                // ones rather than as the stored instances.
                object value = base[key];

                if (value is Strings)
                    return new Strings((Strings)value);
                else if (value is Uints)
                    return new Uints((Uints)value);

                return value;
            }
            set
            {
                checkRunning();

                makeUpdates(key, value);
            }
        }

        /// <summary>
        /// Doesn't wait: returns an empty Message when nothing is buffered.
        /// </summary>
        public Message ReceiveMessage()
        {
            checkRunning();

            if (received.Count > 0)
                return received.Dequeue();

            return new Message();
        }

        /// <summary>
        /// Runs the CheckMessage chain first; a message it marks "unauth", such as one carrying the
        /// ack or not-ack command, is not transmitted and is reported through a failed msg-sent
        /// event.
        /// </summary>
        public void SendMessage(Message message)
        {
            checkRunning();

            checkMessage(message);

            if (message.Status != "unauth")
                TransmitMessage(message);
            else
            {
                message.Status = "failed";

                notify("msg-sent", false, (uint?)message["dst_uid"], "failed", message, "Can't send this message!");
            }
        }

        /// <summary>
        /// Skips the CheckMessage chain, which is why sendAck and sendNotAck can send the commands
        /// that SendMessage refuses.
        /// </summary>
        internal void TransmitMessage(Message message)
        {
            message.Status = "unsent";

            // The queued object is whatever translateMessage returns; by default that is the same
            // message.
            responses.Enqueue(translateMessage(message));
        }

        ///<summary>
        ///This helper method is the proper retrieval from the simulated gateway hardware package. 
        ///</summary>
        ///<param name="length">The number of bytes wanted; fewer are returned when the driver has no more.</param>
        private byte[] getInputBytes(int length)
        {
            // Tops up the buffer from the driver only when it is short. For example, with 2 bytes
            // buffered and 5 wanted, it reads 3; if the driver supplies just 1, only 3 bytes are
            // returned.
            if (length <= 0)
                return new byte[0];

            List<byte> data = new List<byte>();

            if (length > inputBuf.Count)
            {
                inputBuf.AddRange(driver.Read(length - inputBuf.Count));

                if (length > inputBuf.Count)
                    length = inputBuf.Count;
            }

            data.AddRange(inputBuf.GetRange(0, length));

            inputBuf.RemoveRange(0, length);

            return data.ToArray();
        }

        ///<summary>
        ///This utility method is called when a bad serial buffer is found. It is used to save the data for the next good packet which may find itself actually being in the bad packet which was thrown away.
        ///</summary>
        ///<param name="bytes">The bytes to put back in front of the input buffer.</param>
        private void putInputBytes(byte[] bytes)
        {
            // Inserted bytes are read before anything already buffered.
            inputBuf.InsertRange(0, bytes);
        }

        private enum inputStates { Idle, Length, Data, Checksum }

        /// <summary>
        /// Advances the frame state machine by one byte per call (more in the Data state). It
        /// returns true only when a byte was read, so backgroundTask keeps calling it without
        /// sleeping while input flows.
        /// </summary>
        private bool receiveCheck()
        {
            bool isWorking = false;
            byte[] data = getInputBytes(1);

            if (data.Length > 0)
            {
                inputWhen = DateTime.Now;

                isWorking = true; // Yes, we fetched a byte so we do have something to do... 
            }
            else
            {
                // No, we didn't read a byte... If we waited too long since the last byte, reset the input state.

                if (inputWhen.AddMilliseconds(defaults.GatewayByteTimeout * TimeoutMultiplier) < DateTime.Now)
                    inputState = inputStates.Idle;

                return isWorking;
            }

            if (inputState == inputStates.Idle)
            {
                inputMessage = new List<byte>();
                inputLength = inputCommand = (byte)0;

                inputCommand = data[0];

                // Bytes that are not a valid command are dropped one at a time, so the parser
                // resynchronizes on the next valid command byte.
                if (validCommandBytes.Contains(inputCommand))
                {
                    inputMessage.Add(inputCommand);
                    inputState = inputStates.Length;

                    DebugUtils.WriteLine("Simulator", "Received command byte: {0:x2}", inputCommand);
                }
                else
                {
                    DebugUtils.WriteLine("Simulator", "Invalid command byte: {0:x2}", inputCommand);
                }
            }
            else if (inputState == inputStates.Length)
            {
                inputLength = data[0];

                if (inputLength < defaults.GatewayMessageLengthMinimum || inputLength > defaults.GatewayMessageLengthMaximum)
                {
                    // The rejected length byte is put back so it gets checked as a possible
                    // command byte of the next frame.
                    putInputBytes(data);
                    inputState = inputStates.Idle;

                    DebugUtils.WriteLine("Simulator", "Invalid length byte: {0:x2}", inputLength);
                }
                else
                {
                    inputMessage.Add(inputLength);

                    DebugUtils.WriteLine("Simulator", "Received length byte: {0:x2}", inputLength);

                    // The length counts the command and length bytes plus data, but not the
                    // checksum, so a frame whose length equals the minimum goes straight to its
                    // checksum.
                    if (inputLength == defaults.GatewayMessageLengthMinimum)
                        inputState = inputStates.Checksum;
                    else
                        inputState = inputStates.Data;
                }
            }
            else if (inputState == inputStates.Data)
            {
                inputMessage.AddRange(data);
                // Example: with length 5, the message holds command and length (2 bytes), the byte
                // just read makes 3, and 2 more are requested. If the driver supplies fewer, the
                // state stays Data and later calls append the rest.
                inputMessage.AddRange(getInputBytes(inputLength - inputMessage.Count));

                if (inputMessage.Count >= inputLength)
                    inputState = inputStates.Checksum;
            }
            else if (inputState == inputStates.Checksum)
            {
                inputMessage.Add(data[0]);

                // Validates the whole frame including its checksum before any parsing.
                if (Message.CheckMessageString(inputMessage))
                {
                    if (parseCommandBytes.Contains(inputCommand))
                    {
                        Message request = Message.CreateFromString(inputMessage.ToArray());

                        // The transformed message replaces the parsed one, so the status checked
                        // next is the one transformMessage returned.
                        request = transformMessage(request); // Here is point where a gateway can override message contents before calling framework methods.

                        if (request.Status == "parser")
                        {
                            LogSystemEvent("parser", request, "Messaged failed to parse because of: " + request.ErrorMessage);

                            // A frame with a good checksum that fails to parse is answered with a
                            // not-ack and is not queued as a request.
                            sendNotAck("bad-data");

                            DebugUtils.WriteLine("Simulator", "Message was corrupted due to: {0}", request.ErrorMessage);
                        }
                        else
                        {
                            requests.Enqueue(request);
                        }
                    }
                    else
                    {
                        // Commands not in parseCommandBytes are queued with parsing turned off and
                        // skip transformMessage.
                        Message request = Message.CreateFromString(inputMessage.ToArray(), false);
                        requests.Enqueue(request);
                    }
                }
                else
                {
                    // On a checksum failure the frame's bytes after the command byte go back into
                    // the input buffer, so a real frame starting inside them can still be found; a
                    // "chk-bad" not-ack is queued.
                    putInputBytes(inputMessage.GetRange(1, inputMessage.Count - 1).ToArray());
                    putInputBytes(data);

                    sendNotAck("chk-bad");
                }

                inputState = inputStates.Idle;
            }

            return isWorking;
        }

        /// <summary>
        /// Sends at most one message per call and reports true whenever it dequeued something, even
        /// if that message was not written.
        /// </summary>
        private bool transmitCheck()
        {
            if (transmit.Count == 0)
                return false;

            Message message = transmit.Dequeue();
            // UpdateMessageString works on this copy of the bytes, and the copy is what gets
            // written to the driver.
            List<byte> data = new List<byte>(message.String);

            if (!message.Check())
                return true; // Say this message failed in status but we did something...

            if (!Message.UpdateMessageString(data))
            {
                // processState turns this status into a "too short or too long" abort note.
                message.Status = "failed";

                return true; // Say this message failed in status but we did something...
            }

            message.Status = "sent";

            driver.Write(data.ToArray());

            return true; // Yes, we sent something...
        }

        /// <summary>
        /// Queues a gateway ack through TransmitMessage; isUserMessage later sees the ack command
        /// and suppresses the msg-sent event for it.
        /// </summary>
        internal void sendAck()
        {
            Message responseMessage = new Message();

            responseMessage["cmd"] = gatewayAck;

            TransmitMessage(responseMessage);
        }

        /// <summary>
        /// Like sendAck but carries the reason in msg_error, for example "bad-data" or "chk-bad"
        /// from receiveCheck.
        /// </summary>
        internal void sendNotAck(string error)
        {
            Message responseMessage = new Message();

            responseMessage["cmd"] = gatewayNotAck;
            responseMessage["msg_error"] = error;

            TransmitMessage(responseMessage);
        }

        /// <summary>
        /// Hook on the receive path, applied to each fully parsed request before it is queued.
        /// </summary>
        internal virtual Message transformMessage(Message message)
        {
            return message;
        }

        /// <summary>
        /// Hook on the send path, applied in TransmitMessage before the message is queued as a
        /// response.
        /// </summary>
        internal virtual Message translateMessage(Message message)
        {
            return message;
        }

        private void validateMessage(Message message)
        {
            if ((string)message["cmd"] == gatewayAck || (string)message["cmd"] == gatewayNotAck)
                message.Status = "unauth";
        }

        /// <summary>
        /// Because RouteMessage handlers added later run before this one, they can set Status to
        /// "processed" to stop the msg-rcvd event.
        /// </summary>
        private void processMessage(Message message)
        {
            if (message.Status == "processed")
                return;

            notify("msg-rcvd", true, (uint?)message["dst_uid"], "rcvd", message, string.Empty);
        }

        /// <summary>
        /// The ack is queued before routing runs, and responses go out in order one at a time, so
        /// the ack is sent before any reply the routing queues.
        /// </summary>
        internal virtual void respondToMessage(Message request)
        {
            sendAck();

            routeMessage(request);
        }

        /// <summary>
        /// The state thread alone runs the startup handlers before its loop and the shutdown
        /// handlers after it. Each pass calls the task until it reports no work, then sleeps
        /// GatewaySleep. The first exception in any thread is recorded, reported and stops the
        /// whole gateway; a thread that fails after that just exits.
        /// </summary>
        private void backgroundTask()
        {
            string name = System.Threading.Thread.CurrentThread.Name;
            ThreadTask task;

            if (name.Contains("receive"))
                task = receiveCheck;
            else if (name.Contains("transmit"))
                task = transmitCheck;
            else if (name.Contains("state"))
                task = stateCheck;
            else if (name.Contains("events"))
                task = eventCheck;
            else
                throw new UnknownSimulatorThreadException(string.Format("Unknown task '{0}'!", name));

            if (name.Contains("state"))
                startupState();

            while (true)
            {
                try
                {
                    // isStopped is checked between calls, so a busy task can't keep a thread alive
                    // after shutdown.
                    while (task())
                        if (isStopped)
                            break;
                }
                catch (Exception exc)
                {
                    // Only the first fatal exception is reported and recorded; later ones just end
                    // their own thread.
                    if (fatalException != null)
                        break;

                    DebugUtils.WriteLine(name, "Fatal exception occurred: {0}", exc);

                    fatalException = exc;

                    try
                    {
                        // Handler exceptions are swallowed so shutdown still happens.
                        fatalExceptionOccurred(this, exc);
                    }
                    catch
                    {
                    }

                    shutdown();
                }

                if (isStopped)
                    break;

                System.Threading.Thread.Sleep(defaults.GatewaySleep);
            }

            if (name.Contains("state"))
                shutdownState();
        }

        /// <summary>
        /// Each UpdateState handler adds one flag. For example, processState adding false and a
        /// subclass adding true gives true, so the thread loops again without sleeping.
        /// </summary>
        private bool stateCheck()
        {
            List<bool> all = new List<bool>();

            updateState(all);

            foreach (bool has in all)
                if (has)
                    return true;

            return false;
        }

        /// <summary>
        /// Runs the check chain on a copy so the real message's status is not changed; messages
        /// marked "unauth", such as acks and not-acks, get no msg-sent event.
        /// </summary>
        private bool isUserMessage(Message message)
        {
            Message checking = Message.CreateFromMessage(message);

            checkMessage(checking);

            if (checking.Status == "unauth")
                return false;

            return true;
        }

        ///<summary>
        ///This method is the meat of the gateway state processing. It moves the next response into transmission, reports the result of the message being sent, and hands the next received request to be responded to.
        ///</summary>
        private void processState(List<bool> isAnyWorkDone)
        {
            // The query slot holds one outgoing message at a time, and a message with no cmd means
            // the slot is free. A dequeued response is marked "unsent" and handed to transmit.
            // Once transmitCheck gives it another status, the next pass reports it and clears the
            // slot.
            bool isWorkDone = false;

            if (query["cmd"] == null)
            {
                if (responses.Count > 0)
                {
                    query = responses.Dequeue();
                    query.Status = "unsent";
                    transmit.Enqueue(query);

                    DebugUtils.WriteLine("Simulator", "Sending from gateway: {0}", query);

                    isWorkDone = true;
                }
            }
            else if (query.Status != "unsent")
            {
                if (query.Status == "sent")
                {
                    if (isUserMessage(query))
                        notify("msg-sent", true, (uint?)query["src_uid"], query.Status, query, string.Empty);

                    // Counted only on the "sent" path; failed messages don't change messageCount.
                    messageCount++;

                    query = new Message();
                }
                else
                {
                    string notes = string.Empty;

                    if (query.Status == "parser")
                        notes = "Message failed to parse because of: " + query.ErrorMessage;
                    else if (query.Status == "failed")
                        notes = "Message was too short or too long " + string.Format("({0} bytes)", query.String.Length) + "to be sent!";
                    else
                        notes = "Message aborted due to '" + query.Status + "'!";

                    // Every other final status, including "parser", is reported to callbacks as
                    // "failed".
                    query.Status = "failed";

                    LogSystemEvent("abort", query, notes);

                    DebugUtils.WriteLine("Simulator", "Failed due to {0}.", notes);

                    if (isUserMessage(query))
                        notify("msg-sent", false, (uint?)query["dst_uid"], query.Status, query, "Can't send this message!");

                    query = new Message();
                }
            }

            // Requests are handled one per pass whether or not a response is in flight.
            if (requests.Count > 0)
            {
                Message message = requests.Dequeue();

                isWorkDone = true;

                DebugUtils.WriteLine("Simulator", "Processing @ {0}.{1}: {2}", DateTime.Now.Second, DateTime.Now.Millisecond, message);

                respondToMessage(message);
            }

            isAnyWorkDone.Add(isWorkDone);
        }

        /// <summary>
        /// New handlers are put in front, so the most recently added one runs first.
        /// </summary>
        public event GatewayExceptionEvent FatalExceptionOccurred
        {
            add
            {
                lock (fatalExceptionOccurred)
                {
                    fatalExceptionOccurred = value + fatalExceptionOccurred;
                }
            }
            remove
            {
                lock (fatalExceptionOccurred)
                {
                    fatalExceptionOccurred -= value;
                }
            }
        }

        public event GatewayExceptionEvent GatewayEventExceptionOccurred
        {
            add
            {
                lock (eventExceptionOccurred)
                {
                    eventExceptionOccurred = value + eventExceptionOccurred;
                }
            }
            remove
            {
                lock (eventExceptionOccurred)
                {
                    eventExceptionOccurred -= value;
                }
            }
        }

        internal event MessageTask CheckMessage
        {
            add
            {
                lock (checkMessage)
                {
                    checkMessage = value + checkMessage;
                }
            }
            remove
            {
                lock (checkMessage)
                {
                    checkMessage -= value;
                }
            }
        }

        internal event MessageTask RouteMessage
        {
            add
            {
                lock (routeMessage)
                {
                    routeMessage = value + routeMessage;
                }
            }
            remove
            {
                lock (routeMessage)
                {
                    routeMessage -= value;
                }
            }
        }

        /// <summary>
        /// Unlike CheckMessage and RouteMessage, this appends, so processState, added in the
        /// constructor, runs before subclass handlers.
        /// </summary>
        internal event UpdateTask UpdateState
        {
            add
            {
                lock (updateState)
                {
                    updateState += value;
                }
            }
            remove
            {
                lock (updateState)
                {
                    updateState -= value;
                }
            }
        }

        internal event StartStopTask StartupState
        {
            add
            {
                lock (startupState)
                {
                    startupState += value;
                }
            }
            remove
            {
                lock (startupState)
                {
                    startupState -= value;
                }
            }
        }

        internal event StartStopTask ShutdownState
        {
            add
            {
                lock (shutdownState)
                {
                    shutdownState += value;
                }
            }
            remove
            {
                lock (shutdownState)
                {
                    shutdownState -= value;
                }
            }
        }

        internal event UpdateTask RunCallbacks
        {
            add
            {
                lock (runCallbacks)
                {
                    runCallbacks += value;
                }
            }
            remove
            {
                lock (runCallbacks)
                {
                    runCallbacks -= value;
                }
            }
        }

        /// <summary>
        /// An empty type is ignored. Otherwise the event is only queued; processCallback delivers
        /// it later on the events thread.
        /// </summary>
        private void notify(string type, bool success, uint? uniqueId, string result, Message message, string notes)
        {
            if (type == string.Empty)
                return;

            GatewayEventInfo info = new GatewayEventInfo();
            info["type"] = type;
            info["success"] = success;
            info["uid"] = uniqueId;
            info["result"] = result;
            info["message"] = message;
            info["notes"] = notes;

            events.Enqueue(info);
        }

        /// <summary>
        /// Writes a warning entry with the message's raw bytes attached, or no bytes when message
        /// is null.
        /// </summary>
        internal void LogSystemEvent(string type, Message message, string notes)
        {
            byte[] data;

            if (message != null)
                data = message.String;
            else
                data = new byte[0];

            // Received messages of an unknown class under the "arb-rf-in" command are never
            // logged.
            if (message != null && (string)message["cmd"] == "arb-rf-in" && (string)message["msg_class"] == "unknown")
                return;

            systemErrors.WriteEntry(string.Format("[{0}] {1}", type, notes), EventLogEntryType.Warning, 0, 0, data);
        }

        /// <summary>
        /// Same as stateCheck, but over the RunCallbacks handlers.
        /// </summary>
        private bool eventCheck()
        {
            List<bool> all = new List<bool>();

            runCallbacks(all);

            foreach (bool has in all)
                if (has)
                    return true;

            return false;
        }

        /// <summary>
        /// Delivers one queued event per pass. A registered callback gets it, and its exceptions go
        /// to GatewayEventExceptionOccurred. With no callback, a msg-rcvd message is buffered for
        /// ReceiveMessage, and a msg-sent event is dropped without counting as work.
        /// </summary>
        private void processCallback(List<bool> isAnyWorkDone)
        {
            bool isWorkDone = false;

            if (events.Count > 0)
            {
                GatewayEventInfo info = events.Dequeue();
                string type = (string)info["type"];

                DebugUtils.WriteLine("Simulator", "Callback for event: {0} was {1}. {2} {3}", info.Type, info.Success, info.Notes, info.Message);

                // Only the two types seeded in the constructor can be looked up here without a
                // KeyNotFoundException.
                GatewayEvent callback = callbacks[type];

                if (callback != null)
                {
                    try
                    {
                        callback(this, info);
                    }
                    catch (Exception exc)
                    {
                        try
                        {
                            eventExceptionOccurred(this, exc);
                        }
                        catch
                        {
                        }
                    }

                    isWorkDone = true;
                }
                else if (type == "msg-rcvd")
                {
                    received.Enqueue((Message)info["message"]);

                    // Drops the oldest messages, so the buffer keeps only the most recent
                    // GatewayReceivedMessageBufferLimit of them.
                    while (received.Count > defaults.GatewayReceivedMessageBufferLimit)
                        received.Dequeue();

                    isWorkDone = true;
                }
            }

            isAnyWorkDone.Add(isWorkDone);
        }

        /// <summary>
        /// Adding to a null entry stores the callback itself; removing the last one sets the entry
        /// back to null, so received messages are buffered again.
        /// </summary>
        private void addCallback(string type, GatewayEvent callback)
        {
            lock (callbacks)
            {
                callbacks[type] += callback;
            }
        }

        private void removeCallback(string type, GatewayEvent callback)
        {
            lock (callbacks)
            {
                callbacks[type] -= callback;
            }
        }

        /// <summary>
        /// Callbacks receive the gateway and the event info on the events thread, not on the thread
        /// that subscribed.
        /// </summary>
        public event GatewayEvent MessageReceived
        {
            add
            {
                addCallback("msg-rcvd", value);
            }
            remove
            {
                removeCallback("msg-rcvd", value);
            }
        }

        /// <summary>
        /// Raised for user messages after a final send status: success with src_uid, failure with
        /// dst_uid.
        /// </summary>
        public event GatewayEvent MessageSent
        {
            add
            {
                addCallback("msg-sent", value);
            }
            remove
            {
                removeCallback("msg-sent", value);
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the constructor can seed this
        /// dictionary even though it is declared last.
        /// </summary>
        private Dictionary<string, GatewayEvent> callbacks = new Dictionary<string, GatewayEvent>();

        /// <summary>
        /// Set only by the first exception in a background thread; StopReason exposes it once the
        /// gateway is stopped.
        /// </summary>
        private System.Exception fatalException = null;
    }
}
