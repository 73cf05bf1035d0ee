/*
 * Lists that write themselves to XML and read themselves back, used through the Strings and Uints
 * subclasses. Serialize writes an element named after the runtime type, with one Item per entry
 * that carries the entry's ValueType name and ToString text. Deserialize checks the element name
 * through XmlSerialize.VerifyReader, rebuilds the items whose recorded type matches T, and closes
 * the reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Zenvatec.EchoStream.Framework.Support {
    internal class BasicList<T> : List<T> {
        public BasicList() : base() { }
        public BasicList(BasicList<T> original) : base(original) { }

        // Methods
        internal void Serialize(XmlWriter xml) {
            // Generic type names contain a backtick, which is replaced with a dot here.
            // VerifyReader applies the same replacement when it matches names.
            xml.WriteStartElement(this.GetType().Name.Replace("`", "."));
            foreach(T item in this) {
                xml.WriteStartElement("Item");
                // A null item becomes an empty Item with no ValueType, which Deserialize reads
                // back as null.
                if(item != null) {
                    xml.WriteAttributeString("ValueType", item.GetType().Name);
                    // Text follows the thread culture, which XmlSerialize.CreateWriter sets to
                    // en-US so that floats parse back.
                    xml.WriteString(item.ToString());
                }
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
        }
        internal void Deserialize(XmlReader xml) {
            if(!XmlSerialize.VerifyReader(xml, this.GetType().Name)) { return; }
            while(xml.ReadToFollowing("Item")) {
                string valueType = string.Empty;
                if(xml.MoveToAttribute("ValueType")) { valueType = xml.Value; }
                xml.MoveToElement();
                object value = null;
                
                if(xml.IsEmptyElement && valueType == string.Empty) { value = null; }
                else if(valueType == typeof(string).Name) { value = xml.ReadString(); }
                else if(valueType == typeof(bool).Name) { value = Convert.ToBoolean(xml.ReadString()); }
                else if(valueType == typeof(uint).Name) { value = Convert.ToUInt32(xml.ReadString()); }
                else if(valueType == typeof(float).Name) { value = Convert.ToSingle(xml.ReadString()); }

                // Entries whose ValueType differs from T are skipped, and null is kept only when T
                // is a reference type, so a Uints list drops null items.
                if(valueType == typeof(T).Name || (!typeof(T).IsValueType && value == null)) { this.Add((T)value); }
            }
            // Closes the reader the caller passed in, so the caller cannot keep reading from it
            // afterward.
            xml.Close();
        }

        // Overrides
        public override bool Equals(object obj) {
            // Compares element by element against any List<T>, where null equals only null.
            if(!(obj is List<T>)) { return false; }
            List<T> list = (List<T>)obj;
            if(this.Count != list.Count) { return false; }
            for(int index = 0; index<this.Count; index++) {
                if(this[index] != null) {
                    if(!this[index].Equals(list[index])) { return false; }
                }
                if(this[index] == null && list[index] != null) { return false; }
            }
            return true;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// For example, the items a, null, b give [a,,b].
        /// </summary>
        public override string ToString() {
            string content = "[";
            foreach(T item in this.ToArray()) {
                content += (item != null ? item.ToString() : string.Empty) + ",";
            }
            return content.TrimEnd(',') + "]";
        }
    }
    internal sealed class Strings : BasicList<string> {
        // Constructors
        public Strings() : base() { }
        public Strings(Strings original) : base(original) { }
    }
    internal sealed class Uints : BasicList<uint> {
        // Constructors
        public Uints() : base() { }
        public Uints(Uints original) : base(original) { }
    }
}
