/*
 * Holds the last known status of an endpoint as string-keyed values and converts it to and from
 * XML. Serialize writes one Entry element per key and tags each with the runtime type name of its
 * value. Deserialize reads those tags back to rebuild typed values. AnalogStatus adds typed views
 * of analog readings over the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
    public class EndPointStatus : BasicStatusInfo
    {
        public EndPointStatus() : base() { }
        public EndPointStatus(EndPointStatus original) : base(original) { }

        internal void Serialize(XmlWriter xml)
        {
            // The wrapper element takes the runtime type name, such as AnalogStatus, matching the
            // ClassName that Deserialize verifies.
            xml.WriteStartElement(this.GetType().Name);
            foreach (string key in Keys)
            {
                xml.WriteStartElement("Entry");
                xml.WriteAttributeString("Key", key);
                // A null value produces an Entry with only a Key attribute, which Deserialize
                // turns back into null.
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
                        // Other reference types get a ValueType attribute but no content unless
                        // they are Strings or Uints.
                        if (data[key] is Strings) { ((Strings)data[key]).Serialize(xml); }
                        else if (data[key] is Uints) { ((Uints)data[key]).Serialize(xml); }
                    }
                }
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
        }
        internal void Deserialize(XmlReader xml)
        {
            // Returns without changes if the reader does not verify against ClassName.
            if (!XmlSerialize.VerifyReader(xml, ClassName, true)) { return; }
            while (xml.ReadToFollowing("Entry"))
            {
                if (xml.MoveToAttribute("Key"))
                {
                    string key = xml.Value;
                    string valueType = string.Empty;
                    if (xml.MoveToAttribute("ValueType")) { valueType = xml.Value; }
                    xml.MoveToElement();
                    // ValueType is matched against .NET type names such as "UInt32" or "Single",
                    // the same names Serialize writes from GetType().Name.
                    if (xml.IsEmptyElement && valueType == string.Empty) { data[key] = null; }
                    else if (valueType == typeof(string).Name) { data[key] = xml.ReadString(); }
                    else if (valueType == typeof(bool).Name) { data[key] = Convert.ToBoolean(xml.ReadString()); }
                    else if (valueType == typeof(uint).Name) { data[key] = Convert.ToUInt32(xml.ReadString()); }
                    else if (valueType == typeof(float).Name) { data[key] = Convert.ToSingle(xml.ReadString()); }
                    else if (valueType == typeof(DateTime).Name) { data[key] = Convert.ToDateTime(xml.ReadString()); }
                    else
                    {
                        // Any other type name moves the reader to a child element of that name.
                        // Only Strings and Uints are rebuilt from it, and everything else, such as
                        // Int32, is stored as null.
                        xml.ReadToDescendant(valueType);
                        object subData = null;
                        if (valueType == typeof(Strings).Name)
                        {
                            subData = new Strings();
                            ((Strings)subData).Deserialize(xml.ReadSubtree());
                        }
                        else if (valueType == typeof(Uints).Name)
                        {
                            subData = new Uints();
                            ((Uints)subData).Deserialize(xml.ReadSubtree());
                        }
                        data[key] = subData;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the nullable properties, this cast throws when "src_uid" is absent.
        /// </summary>
        public uint UniqueId { get { return (uint)this["src_uid"]; } }
        public uint? SerialNumber { get { return (uint?)this["src_ser_num"]; } }
        public string Name { get { return (string)this["name"]; } }
        public string Location { get { return (string)this["loc"]; } }
        public string Notes { get { return (string)this["notes"]; } }

        public DateTime? LastCheckIn { get { return (DateTime?)this["last_check_in"]; } }
        public bool? IsSupervisionMessage { get { return (bool?)this["sup_msg"]; } }

        public List<uint> FirstHopUniqueIds { get { return (List<uint>)this["hop_uid"]; } }
        public List<uint> FirstHopSerialNumbers { get { return (List<uint>)this["hop_ser_num"]; } }

        public uint? HopCount { get { return (uint?)this["hops"]; } }

        public uint? RfSignalMargin { get { return (uint?)this["rf_sig_margin"]; } }
        public uint? RfSignalLevel { get { return (uint?)this["rf_sig_level"]; } }
    }

    public sealed class AnalogStatus : EndPointStatus
    {
        public AnalogStatus() : base() { }
        /// <summary>
        /// Copying goes through BasicStatusInfo, which duplicates Strings and Uints values and
        /// shares the rest.
        /// </summary>
        public AnalogStatus(AnalogStatus original) : base(original) { }

        public string SensorDataFormat { get { return (string)this["ana_format"]; } }
        public float? ChannelOne { get { return (float?)this["ana_ch1"]; } }
        public float? ChannelTwo { get { return (float?)this["ana_ch2"]; } }
        public bool? HasChannelOneChanged { get { return (bool?)this["delta_ch1"]; } }
        public bool? HasChannelTwoChanged { get { return (bool?)this["delta_ch2"]; } }

        public bool? IsLowBattery { get { return (bool?)this["low_bat"]; } }
        public bool? IsReset { get { return (bool?)this["reset"]; } }
    }
}
