/*
 * Serial-port driver that hands all port I/O to one background thread and talks to it through two
 * byte queues and shared flags. openData starts managePort and waits until that thread either sets
 * isOpen or stores commError. Once open, managePort loops, moving incoming bytes into receivedData
 * and flushing transmitData to the port. readData and writeData only touch the queues, so a port
 * failure surfaces as the stored commError, thrown on the next read, write or flush. closeData
 * clears isRunning, which ends the loop, and then joins the thread.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Drivers {
	public sealed class SerialPort : Driver {
		// Private instance data
		private SerialPortDefaults defaults;

		private Thread manageConnectionThread;
		private ThreadSafeQueue<byte> receivedData;
		private ThreadSafeQueue<byte> transmitData;
		private bool isRunning;

		private bool isOpen;
		private Exception commError;

		public SerialPort() : base() {
			this.defaults = new SerialPortDefaults();

			this.data["baud"] = this.defaults.DefaultBaudRate;

			this.manageConnectionThread = null;
			this.receivedData = new ThreadSafeQueue<byte>(this.defaults.MaxReceivedDataSize);
			this.transmitData = new ThreadSafeQueue<byte>(this.defaults.MaxReceivedDataSize);
			this.isRunning = false;
			this.commError = null;
		}

		/// <summary>
		/// Becomes true as soon as openData starts the thread, before the port is confirmed open,
		/// and stays true until closeData or the thread's exit clears it.
		/// </summary>
		public override bool IsReady {
			get {
				return (this.isRunning);
			}
		}

		/// <summary>
		/// Lists the system's serial port names in sorted order; limit is ignored and responses is
		/// always left empty.
		/// </summary>
		public override List<string> Probe(uint?limit, out Dictionary<string, Message>responses) {
			Strings deviceList = new Strings();

			foreach (string device in System.IO.Ports.SerialPort.GetPortNames()) {
				deviceList.Add(device);
			}

			responses = new Dictionary<string, Message>();
			deviceList.Sort();

			return (deviceList);
		}

		// Protected driver methods
		protected override void openData() {
			if (this.isRunning) {
				return;
			}

			this.receivedData.Clear();
			this.transmitData.Clear();

			this.isOpen = false;
			this.commError = null;
			this.isRunning = true;

			this.manageConnectionThread = new Thread(this.managePort);

			this.manageConnectionThread.Name = string.Format("{0}({1},managePort)",
				this.GetType().Name, this.data["device"]);
			this.manageConnectionThread.IsBackground = true;
			this.manageConnectionThread.Start();

			// Polls in 1 ms steps for managePort's outcome; if the port failed to open, commError
			// is set, and Close runs before that stored exception is rethrown.
			while ((!this.isOpen) && (this.commError == null)) {
				Thread.Sleep(this.defaults.ManagementSleep);
			}

			if (!this.isOpen) {
				this.Close();
				throw (this.commError);
			}
		}

		protected override void closeData() {
			if (!this.isRunning) {
				return;
			}

			this.isRunning = false;

			try {
				this.manageConnectionThread.Join();
			} catch {
			}
		}

		protected override void flushData() {
			if (this.commError != null) {
				throw (this.commError);
			}

			this.receivedData.Clear();
		}

		protected override byte[] readData(int length, double timeout) {
			if (this.commError != null) {
				throw (this.commError);
			}

			int bytesToRead;
			List<byte> results = new List<byte>();
			// The timeout is taken as milliseconds and truncated to int; because the loop is a
			// do-while it always makes one pass, so a zero timeout returns whatever is already
			// buffered.
			DateTime limit = DateTime.Now.AddMilliseconds((int)timeout);
			byte[] result;

			// Drains up to length bytes until that count is reached or the deadline passes. With
			// length 10 and 4 bytes queued, it takes 4, length becomes 6, and it keeps polling. A
			// length of 0 takes everything queued in a single pass and returns.
			do {
				bytesToRead = this.receivedData.Count;

				if ((length != 0) && (length < bytesToRead)) {
					bytesToRead = length;
				}

				if (bytesToRead > 0) {
					result = this.receivedData.BulkDequeue(bytesToRead);
					results.AddRange(result);
					length -= result.Length;
				}
			} while ((DateTime.Now < limit) && (length > 0));

			return (results.ToArray());
		}

		/// <summary>
		/// Only queues the bytes; timeout is unused, and the actual write happens later on the
		/// management thread.
		/// </summary>
		protected override void writeData(byte[] str, double timeout) {
			if (this.commError != null) {
				throw (this.commError);
			}

			this.transmitData.BulkEnqueue(str);
		}

		// Private methods
		private void managePort() {
			UsbSafeSerialPort port = null;

			try {
				port = new UsbSafeSerialPort();

				port.PortName = (string)this.data["device"];
				port.BaudRate = (int)this.data["baud"];
				port.WriteBufferSize = this.defaults.SerialPortBufferSize;
				port.ReadBufferSize = this.defaults.SerialPortBufferSize;
				port.Open();
			} catch (Exception e) {
				if (port != null) {
					try {
						port.Close();
					} catch {
					}
				}

				// Storing the error without setting isOpen is what releases openData's wait loop
				// and makes it throw.
				this.commError = new SerialPortOpenException(e.Message, this.data);

				return;
			}

			this.isOpen = true;

			while (this.isRunning) {
				bool hadActivity = false;

				try {
					int bytesRead = port.BytesToRead;

					if (bytesRead > 0) {
						byte[] buffer = new byte[bytesRead];

						port.Read(buffer, 0, bytesRead);
						this.receivedData.BulkEnqueue(buffer);

						// Keeps only the newest MaxReceivedDataSize bytes: with 131,100 queued
						// against the 131,072 cap, it dequeues and discards the oldest 28.
						if (this.receivedData.Count > this.defaults.MaxReceivedDataSize) {
							this.receivedData.BulkDequeue(this.receivedData.Count - this.defaults.MaxReceivedDataSize);
						}

						hadActivity = true;
					}
				} catch (Exception e) {
					this.commError = new SerialPortReadException("Read from serial port failed! " + e.Message, this.data);
					break;
				}

				if (this.transmitData.Count > 0) {
					try {
						byte[] buffer = this.transmitData.BulkDequeue(this.transmitData.Count);

						port.Write(buffer, 0, buffer.Length);
					} catch (Exception e) {
						this.commError = new SerialPortWriteException("Write to serial port failed! " + e.Message,
							this.data);
						break;
					}

					hadActivity = true;
				}

				if (!hadActivity) {
					Thread.Sleep(this.defaults.ManagementSleep);
				}
			}

			this.isOpen = false;
			this.isRunning = false;

			try {
				port.Close();
			} catch {
			}
		}
	}
}
