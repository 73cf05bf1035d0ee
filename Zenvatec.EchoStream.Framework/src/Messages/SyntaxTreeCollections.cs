/*
 * Writes the syntax tree containers to XML and rebuilds them from it. Each container writes an
 * element named after its own class, with one child element per entry. Key, KeyType and ValueType
 * attributes record the key and the runtime type names, and nested containers write themselves
 * inside that entry. Deserialize matches the stored type names against String, Boolean, UInt32 and
 * Single and passes nested content to the child container through ReadSubtree. Each Deserialize
 * closes the reader it is given, which for a subtree reader leaves the parent on the end of that
 * subtree, so the parent's scan continues past the nested entries.
 */
using System;
using System.Xml;
using System.Collections.Generic;


namespace Zenvatec.EchoStream.Framework.Messages
{
	/// <summary>
	/// One action of a syntax tree as key/value pairs; Parser reads its name, action, source, size,
	/// select and prefix keys. Deserialize can restore strings, booleans, UInt32, floats, null and
	/// nested SyntaxTreeConditions.
	/// </summary>
	internal class SyntaxTreeActions : Dictionary<string, object>
	{
		public SyntaxTreeActions()
		{
		}

		/// <summary>
		/// A null value is written as an Entry with a Key but no ValueType and no content, which
		/// Deserialize reads back as null. Other non-condition values are written as their ToString
		/// text, so only the types Deserialize recognises round-trip.
		/// </summary>
		public void Serialize(XmlWriter xml)
		{
			xml.WriteStartElement(GetType().Name);
			foreach (string key in this.Keys) {
				xml.WriteStartElement("Entry");
				xml.WriteAttributeString("Key", key);
				if (this[key] != null) {
					if (this[key] is SyntaxTreeConditions) {
						SyntaxTreeConditions conditions = (SyntaxTreeConditions)this[key];
						xml.WriteAttributeString("ValueType", conditions.GetType().Name);
						conditions.Serialize(xml);
					} else {
						xml.WriteAttributeString("ValueType", this[key].GetType().Name);
						xml.WriteString(this[key].ToString());
					}
				}
				xml.WriteEndElement();
			}
			xml.WriteEndElement();
		}

		/// <summary>
		/// Entries with an unrecognised ValueType are skipped, leaving their key absent.
		/// </summary>
		public void Deserialize(XmlReader xml)
		{
			if (!Support.XmlSerialize.VerifyReader(xml, GetType().Name))
				return;
			while (xml.ReadToFollowing("Entry")) {
				if (xml.MoveToAttribute("Key")) {
					string key = xml.Value;
					string valueType = string.Empty;
					if (xml.MoveToAttribute("ValueType"))
						valueType = xml.Value;
					xml.MoveToElement();
					// Both checks are needed: an empty element that has ValueType String is an
					// empty string, not null.
					if (xml.IsEmptyElement && (valueType == string.Empty)) {
						this[key] = null;
					} else if (valueType == typeof(string).Name) {
						this[key] = xml.ReadString();
					} else if (valueType == typeof(bool).Name) {
						this[key] = Convert.ToBoolean(xml.ReadString());
					} else if (valueType == typeof(uint).Name) {
						this[key] = Convert.ToUInt32(xml.ReadString());
					} else if (valueType == typeof(float).Name) {
						this[key] = Convert.ToSingle(xml.ReadString());
					} else if (valueType == typeof(SyntaxTreeConditions).Name) {
						SyntaxTreeConditions value = new SyntaxTreeConditions();
						// The conditions are read through a child reader; once the child closes
						// it, this reader sits on the conditions end tag, so the next
						// ReadToFollowing does not pick up the conditions' own Entry elements.
						xml.ReadToDescendant(typeof(SyntaxTreeConditions).Name);
						value.Deserialize(xml.ReadSubtree());
						this[key] = value;
					}
				}
			}
			// Closing here is what moves a parent reader past this subtree when the reader came
			// from ReadSubtree.
			xml.Close();
		}
	}


	/// <summary>
	/// Ordered action list for a command, fragment or select branch; order matters because Parser
	/// consumes and appends bits in list order.
	/// </summary>
	internal class SyntaxTrees : List<SyntaxTreeActions>
	{
		public SyntaxTrees()
		{
		}

		public void Serialize(XmlWriter xml)
		{
			xml.WriteStartElement(GetType().Name);
			foreach (SyntaxTreeActions item in this) {
				item.Serialize(xml);
			}
			xml.WriteEndElement();
		}

		public void Deserialize(XmlReader xml)
		{
			if (!Support.XmlSerialize.VerifyReader(xml, GetType().Name))
				return;
			// Finds each SyntaxTreeActions element in document order, keeping list order. Each one
			// is read through its own subtree reader, so its nested entries are not revisited
			// here.
			while (xml.ReadToFollowing(typeof(SyntaxTreeActions).Name)) {
				SyntaxTreeActions tree_actions = new SyntaxTreeActions();
				tree_actions.Deserialize(xml.ReadSubtree());
				this.Add(tree_actions);
			}
			xml.Close();
		}
	}


	/// <summary>
	/// Action lists keyed by name.
	/// </summary>
	internal class SyntaxTreeSets : Dictionary<string, SyntaxTrees>
	{
		public SyntaxTreeSets()
		{
		}

		/// <summary>
		/// The optional name becomes a Name attribute; Deserialize does not read it back.
		/// </summary>
		public void Serialize(XmlWriter xml, string name)
		{
			xml.WriteStartElement(GetType().Name);
			if (name != string.Empty)
				xml.WriteAttributeString("Name", name);
			foreach (string key in Keys) {
				xml.WriteStartElement("Entry");
				xml.WriteAttributeString("Key", key);
				this[key].Serialize(xml);
				xml.WriteEndElement();
			}
			xml.WriteEndElement();
		}

		public void Deserialize(XmlReader xml)
		{
			if (!Support.XmlSerialize.VerifyReader(xml, GetType().Name))
				return;
			while (xml.ReadToFollowing("Entry")) {
				if (xml.MoveToAttribute("Key")) {
					string key = xml.Value;
					xml.MoveToElement();
					SyntaxTrees value = new SyntaxTrees();
					// Steps into the entry's SyntaxTrees element before taking a subtree reader
					// over it.
					xml.ReadToDescendant(typeof(SyntaxTrees).Name);
					value.Deserialize(xml.ReadSubtree());
					this[key] = value;
				}
			}
			xml.Close();
		}
	}


	/// <summary>
	/// Branches of a select action, keyed by the value that chooses them. Keys keep their runtime
	/// type, so a UInt32 key matches only a boxed UInt32 lookup.
	/// </summary>
	internal class SyntaxTreeConditions : Dictionary<object, SyntaxTrees>
	{
		public SyntaxTreeConditions()
		{
		}

		public void Serialize(XmlWriter xml)
		{
			xml.WriteStartElement(GetType().Name);
			foreach (object key in Keys) {
				xml.WriteStartElement("Entry");
				// KeyType records the key's runtime type so Deserialize can rebuild a key of the
				// same type; without it a UInt32 key would come back as a string and stop
				// matching.
				xml.WriteAttributeString("KeyType", key.GetType().Name);
				xml.WriteAttributeString("Key", key.ToString());
				this[key].Serialize(xml);
				xml.WriteEndElement();
			}
			xml.WriteEndElement();
		}

		public void Deserialize(XmlReader xml)
		{
			if (!Support.XmlSerialize.VerifyReader(xml, GetType().Name))
				return;
			while (xml.ReadToFollowing("Entry")) {
				string keyType = string.Empty;
				if (xml.MoveToAttribute("KeyType"))
					keyType = xml.Value;
				// A KeyType outside the four recognised names leaves key null, and storing under a
				// null key makes the dictionary throw.
				object key = null;
				if (xml.MoveToAttribute("Key")) {
					if (keyType == typeof(string).Name)
						key = xml.Value;
					else if (keyType == typeof(bool).Name)
						key = Convert.ToBoolean(xml.Value);
					else if (keyType == typeof(uint).Name)
						key = Convert.ToUInt32(xml.Value);
					else if (keyType == typeof(float).Name)
						key = Convert.ToSingle(xml.Value);

					xml.MoveToElement();
					SyntaxTrees value = new SyntaxTrees();
					xml.ReadToDescendant(typeof(SyntaxTrees).Name);
					value.Deserialize(xml.ReadSubtree());
					this[key] = value;
				}
			}
			xml.Close();
		}
	}


	/// <summary>
	/// Maps typed keys to UInt32 codes; keys carry their type in the same way as in
	/// SyntaxTreeConditions.
	/// </summary>
	internal class SyntaxTreeNameList : Dictionary<object, uint>
	{
		public SyntaxTreeNameList()
		{
		}

		public void Serialize(XmlWriter xml)
		{
			xml.WriteStartElement(GetType().Name);
			foreach (object key in Keys) {
				xml.WriteStartElement("Entry");
				xml.WriteAttributeString("KeyType", key.GetType().Name);
				xml.WriteAttributeString("Key", key.ToString());
				xml.WriteString(this[key].ToString());
				xml.WriteEndElement();
			}
			xml.WriteEndElement();
		}

		public void Deserialize(XmlReader xml)
		{
			if (!Support.XmlSerialize.VerifyReader(xml, GetType().Name))
				return;
			while (xml.ReadToFollowing("Entry")) {
				string keyType = string.Empty;
				if (xml.MoveToAttribute("KeyType"))
					keyType = xml.Value;
				object key = null;
				if (xml.MoveToAttribute("Key")) {
					if (keyType == typeof(string).Name)
						key = xml.Value;
					else if (keyType == typeof(bool).Name)
						key = Convert.ToBoolean(xml.Value);
					else if (keyType == typeof(uint).Name)
						key = Convert.ToUInt32(xml.Value);
					else if (keyType == typeof(float).Name)
						key = Convert.ToSingle(xml.Value);

					xml.MoveToElement();
					// The element text is the code and must parse as a UInt32, or Convert throws.
					string valuestr = xml.ReadString();
					this[key] = Convert.ToUInt32(valuestr);
				}
			}
			xml.Close();
		}
	}


	internal class SyntaxTreeNameListSet : Dictionary<string, SyntaxTreeNameList>
	{
		public SyntaxTreeNameListSet()
		{
		}

		public void Serialize(XmlWriter xml, string name)
		{
			xml.WriteStartElement(GetType().Name);
			if (name != string.Empty)
				xml.WriteAttributeString("Name", name);
			foreach (string key in Keys) {
				xml.WriteStartElement("Entry");
				xml.WriteAttributeString("Key", key);
				this[key].Serialize(xml);
				xml.WriteEndElement();
			}
			xml.WriteEndElement();
		}

		public void Deserialize(XmlReader xml)
		{
			if (!Support.XmlSerialize.VerifyReader(xml, GetType().Name))
				return;
			while (xml.ReadToFollowing("Entry")) {
				if (xml.MoveToAttribute("Key")) {
					string key = xml.Value;
					xml.MoveToElement();
					SyntaxTreeNameList value = new SyntaxTreeNameList();
					xml.ReadToDescendant(typeof(SyntaxTreeNameList).Name);
					value.Deserialize(xml.ReadSubtree());
					this[key] = value;
				}
			}
			xml.Close();
		}
	}


	/// <summary>
	/// Maps UInt32 keys to typed values, the reverse shape of SyntaxTreeNameList.
	/// </summary>
	internal class SyntaxTreeValueList : Dictionary<uint, object>
	{
		public SyntaxTreeValueList()
		{
		}

		public void Serialize(XmlWriter xml)
		{
			xml.WriteStartElement(GetType().Name);
			foreach (uint key in this.Keys) {
				xml.WriteStartElement("Entry");
				xml.WriteAttributeString("Key", key.ToString());
				// The value's runtime type name is recorded so Deserialize can restore a value of
				// the same type.
				xml.WriteAttributeString("ValueType", this[key].GetType().Name);
				xml.WriteString(this[key].ToString());
				xml.WriteEndElement();
			}
			xml.WriteEndElement();
		}

		public void Deserialize(XmlReader xml)
		{
			if (!Support.XmlSerialize.VerifyReader(xml, GetType().Name))
				return;
			while (xml.ReadToFollowing("Entry")) {
				if (xml.MoveToAttribute("Key")) {
					// Keys are written as decimal text and parsed back with Convert.ToUInt32.
					uint key = Convert.ToUInt32(xml.Value);
					string valueType = string.Empty;
					if (xml.MoveToAttribute("ValueType"))
						valueType = xml.Value;
					xml.MoveToElement();
					// Values with any other recorded type are skipped and their key stays absent.
					if (valueType == typeof(string).Name) {
						this[key] = xml.ReadString();
					} else if (valueType == typeof(bool).Name) {
						this[key] = Convert.ToBoolean(xml.ReadString());
					} else if (valueType == typeof(uint).Name) {
						this[key] = Convert.ToUInt32(xml.ReadString());
					} else if (valueType == typeof(float).Name) {
						this[key] = Convert.ToSingle(xml.ReadString());
					}
				}
			}
			xml.Close();
		}
	}


	/// <summary>
	/// Value lists keyed by list name, using the same Entry layout as the other sets.
	/// </summary>
	internal class SyntaxTreeValueListSet : Dictionary<string, SyntaxTreeValueList>
	{
		public SyntaxTreeValueListSet()
		{
		}

		public void Serialize(XmlWriter xml, string name)
		{
			xml.WriteStartElement(GetType().Name);
			if (name != string.Empty)
				xml.WriteAttributeString("Name", name);
			foreach (string key in Keys) {
				xml.WriteStartElement("Entry");
				xml.WriteAttributeString("Key", key);
				this[key].Serialize(xml);
				xml.WriteEndElement();
			}
			xml.WriteEndElement();
		}

		public void Deserialize(XmlReader xml)
		{
			if (!Support.XmlSerialize.VerifyReader(xml, GetType().Name))
				return;
			while (xml.ReadToFollowing("Entry")) {
				if (xml.MoveToAttribute("Key")) {
					string key = xml.Value;
					xml.MoveToElement();
					SyntaxTreeValueList value = new SyntaxTreeValueList();
					xml.ReadToDescendant(typeof(SyntaxTreeValueList).Name);
					value.Deserialize(xml.ReadSubtree());
					this[key] = value;
				}
			}
			xml.Close();
		}
	}


	/// <summary>
	/// Plain list of strings written as Item elements and restored in document order; Deserialize
	/// ignores the optional Name attribute.
	/// </summary>
	internal class SyntaxTreeStringSet : List<string>
	{
		public SyntaxTreeStringSet()
		{
		}

		public void Serialize(XmlWriter xml, string name)
		{
			xml.WriteStartElement(GetType().Name);
			if (name != string.Empty)
				xml.WriteAttributeString("Name", name);
			foreach (string item in this) {
				xml.WriteElementString("Item", item);
			}
			xml.WriteEndElement();
		}

		public void Deserialize(XmlReader xml)
		{
			if (!Support.XmlSerialize.VerifyReader(xml, GetType().Name))
				return;
			while (xml.ReadToFollowing("Item")) {
				this.Add(xml.ReadString());
			}
			xml.Close();
		}
	}
}
