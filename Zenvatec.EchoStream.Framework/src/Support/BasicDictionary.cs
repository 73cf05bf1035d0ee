/*
 * Serves as the base store for keyed records. Values live in a SortedDictionary ordered by
 * CompareAnything and are read through an indexer that returns null for missing keys, with setting
 * left to subclasses. Signature and ToString walk the keys in that sorted order, so equal contents
 * give equal output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text; // Encoded strings
using System.Security.Cryptography; // Cryptographic signature support

namespace Zenvatec.EchoStream.Framework.Support
{
    public abstract class BasicDictionary<Tkey>
    {
        internal SortedDictionary<Tkey, object> data;
        /// <summary>
        /// Keys listed here are left out of Signature.
        /// </summary>
        internal List<Tkey> hashExcludes;

        public BasicDictionary()
        {
            data = new SortedDictionary<Tkey, object>(new CompareAnything<Tkey>());
            hashExcludes = new List<Tkey>();
        }

        public string ClassName { get { return GetType().Name; } }
        public virtual int Count { get { return data.Count; } }

        public virtual object this[Tkey key]
        {
            get { return data.ContainsKey(key) ? data[key] : null; }
            // The setter does nothing, so writes through a BasicDictionary reference are ignored
            // unless a subclass overrides or hides it.
            set { } // Not allowing, just here for legacy reasons
        }

        public virtual ICollection<Tkey> Keys { get { return data.Keys; } }
        public virtual ICollection<object> Values { get { return data.Values; } }
        public virtual bool ContainsKey(Tkey key) { return data.ContainsKey(key); }
        public virtual bool ContainsValue(object value) { return data.ContainsValue(value); }

        public virtual string Signature
        {
            get
            {
                List<byte> newHash = new List<byte>();
                foreach (Tkey key in data.Keys)
                {
                    if (!hashExcludes.Contains(key))
                    {
                        newHash.AddRange(Encoding.UTF8.GetBytes(key.ToString()));
                        // The key text and the value text, or "null", are appended as UTF-8 bytes
                        // in sorted key order.
                        newHash.AddRange(Encoding.UTF8.GetBytes(data[key] != null ? data[key].ToString() : "null"));
                    }
                }
                SHA1CryptoServiceProvider cryptoHash = new SHA1CryptoServiceProvider();
                string returningHash = "";
                // SHA-1 yields 20 bytes, each written as two uppercase hex digits, so 0x0A becomes
                // "0A" and the result has 40 characters.
                foreach (byte hashValue in cryptoHash.ComputeHash(newHash.ToArray())) { returningHash += string.Format("{0:X2}", hashValue); }
                return returningHash;
            }
        }

        public override string ToString()
        {
            string returning = "";
            foreach (Tkey key in data.Keys)
            {
                // Each entry renders as "<key:value> " with a trailing space.
                returning += string.Format("<{0}:{1}> ", key.ToString(), data[key] != null ? data[key].ToString() : "null");
            }
            return returning;
        }
    }
}
