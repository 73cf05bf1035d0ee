/*
 * Defines the abstract transport that every driver kind shares. It holds a string-keyed settings
 * dictionary with the device, the read timeout and the write timeout, and its public Open, Close,
 * Flush, Read and Write methods hand off to protected virtual hooks that subclasses override.
 * CreateByKind maps a kind name to a concrete driver and sets its device. Read and Write refuse to
 * run unless IsReady is true, and IsReady is false in this base class, so callers must Open a
 * subclass instance first.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;

using Zenvatec.EchoStream.Framework.Messages;

namespace Zenvatec.EchoStream.Framework.Drivers
{
    public abstract class Driver : Support.BasicDictionary<string>
    {
        private DriverDefaults defaults;

        public Driver()
        {
            defaults = new DriverDefaults();
            // These keys must be seeded here because the indexer setter ignores unknown keys, so
            // only keys created here or by a subclass can be changed later.
            data["device"] = null;
            data["read_time"] = defaults.DefaultReadTimeout;
            data["write_time"] = defaults.DefaultWriteTimeout;
        }
        /// <summary>
        /// Close runs on finalization, so a driver that was never closed still releases its
        /// connection through closeData.
        /// </summary>
        ~Driver() { Close(); }

        public static Driver CreateByKind(string kind) { return CreateByKind(kind, null); }
        public static Driver CreateByKind(string kind, string device)
        {
            Driver returning = null;
            if (kind == DriverNames.Kinds.SerialPort) { returning = new SerialPort(); }
            else if (kind == DriverNames.Kinds.NetworkSocket) { returning = new NetworkSocket(); }
            else if (kind == DriverNames.Kinds.XPortSocket) { returning = new XPortSocket(); }
            else if (kind == DriverNames.Kinds.MultiplexerSocket) { returning = new MultiplexerSocket(); }
            else { throw new UnknownDriverKindException(string.Format("Driver kind '{0}' is not known!", kind)); }
            // Device is assigned after construction; the one-argument overload passes null, which
            // leaves the device to be set before Open.
            returning.Device = device;
            return returning;
        }

        public List<string> Probe() { return Probe(null); }
        public List<string> Probe(uint? limit)
        {
            Dictionary<string, Message> responses;
            return Probe(limit, out responses);
        }
        /// <summary>
        /// The base probe finds nothing and returns an empty list and an empty response map;
        /// subclasses that can discover devices override it.
        /// </summary>
        public virtual List<string> Probe(uint? limit, out Dictionary<string, Message> responses)
        {
            responses = new Dictionary<string, Message>();
            return new List<string>();
        }

        public override object this[string key] { get { return base[key]; } set { if (data.ContainsKey(key)) { data[key] = value; } } }

        public virtual bool IsReady { get { return false; } }

        /// <summary>
        /// Close runs first so that reopening releases any existing connection before openData
        /// builds a new one.
        /// </summary>
        public void Open() { Close(); openData(); }
        protected virtual void openData() { }

        public void Close() { closeData(); }
        protected virtual void closeData() { }

        public void Flush() { flushData(); }
        protected virtual void flushData() { }

        public byte[] Read() { return Read(0); }
        /// <summary>
        /// A length of 0 is passed through to readData unchanged, with the stored read_time as the
        /// timeout.
        /// </summary>
        public byte[] Read(int length) { return Read(length, (double)data["read_time"]); }
        public byte[] Read(int length, double timeout)
        {
            if (!this.IsReady) { throw new ConnectionNotOpenException("No connection opened for reading!", data); }
            return readData(length, timeout);
        }
        protected virtual byte[] readData(int length, double timeout) { return new byte[0]; }

        public void Write(byte[] str)
        {
            if (!this.IsReady) { throw new ConnectionNotOpenException("No connection opened for writing!", data); }
            writeData(str, (double)data["write_time"]);
        }
        protected virtual void writeData(byte[] str, double timeout) { }

        public string Device
        {
            get { return (string)this["device"]; }
            set { this["device"] = value; }
        }
        public double ReadTimeout
        {
            get { return (double)this["read_time"]; }
            set { this["read_time"] = value; }
        }
        public double WriteTimeout
        {
            get { return (double)this["write_time"]; }
            set { this["write_time"] = value; }
        }
        public int? Baud
        {
            // Reads null unless a subclass has created a "baud" entry, and for the same reason
            // writes are dropped when that entry is missing.
            get { return (int?)this["baud"]; }
            set { this["baud"] = value; }
        }
    }
}
