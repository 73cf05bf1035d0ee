/*
 * Turns raw message bytes into a sorted field dictionary and back, driven by a syntax tree loaded
 * once from an application resource when Parser is first used. DecodeMessage reads a one-byte
 * command and a one-byte length header, then walks that command's action list in decode. The walk
 * reads bit-sized fields, branches through select actions and repeats fragments, storing each
 * value under its prefixed name. EncodeMessage runs the mirror walk in encode, appending bits in
 * the same order, so a dictionary produced by decoding can be fed back in. Helper methods
 * translate market names, list values and command bytes through the same tree, and pack a market
 * id and serial number into one 32-bit id.
 */
using System;
using System.IO;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.Collections.Generic;
using Zenvatec.EchoStream.Framework.Support;


namespace Zenvatec.EchoStream.Framework.Messages
{
	/// <summary>
	/// Raised only from the Parser static constructor, when the syntax tree resource cannot be
	/// opened or imported.
	/// </summary>
	internal sealed class SyntaxTreeLoadException : MessageException
	{
		internal SyntaxTreeLoadException(String msg) : base(msg) { }
	}


	/// <summary>
	/// Base for message-layer exceptions; its constructor is internal, so only this assembly can
	/// derive from it.
	/// </summary>
	public abstract class MessageException : BasicException
	{
		internal MessageException(String msg) : base(msg) { }
	}


	/// <summary>
	/// Keeps a signal margin and a message signature together with the time they were last touched.
	/// Each Update overload refreshes the timestamp, and the constructor goes through Update, so
	/// the timestamp is already set on creation.
	/// </summary>
	public class MessagesRedundantInfo {
		private UInt32 signalMargin;
		private String messageSignature;
		private DateTime whenOccurred;

		public MessagesRedundantInfo(UInt32 signalMargin, String messageSignature) {
			this.messageSignature = messageSignature;
			Update(signalMargin);
		}

		public void Update(UInt32 signalMargin) {
			this.signalMargin = signalMargin;
			Update();
		}

		/// <summary>
		/// DateTime.Now gives local time, so the stored value follows clock and daylight-saving
		/// changes.
		/// </summary>
		public void Update() {
			this.whenOccurred = DateTime.Now;
		}

		public UInt32 SignalMargin {
			get { return signalMargin; }
		}

		public String MessageSignature {
			get { return messageSignature; }
		}

		public DateTime WhenOccurred {
			get { return whenOccurred; }
		}
	}


	/// <summary>
	/// Carries the result of decoding or encoding: Error is empty on success and otherwise holds a
	/// message, while Fields or Message holds whatever was produced, possibly partial output
	/// alongside an error. Each constructor fills the member it is not given with an empty
	/// collection, but the default struct value leaves both null.
	/// </summary>
	internal struct ParsedMessage
	{
		public String Error;
		public SortedDictionary<String, Object> Fields;
		public byte[] Message;

		public ParsedMessage(String error)
		{
			this.Error = error;
			Message = new byte[0];
			Fields = new SortedDictionary<String, Object>();
		}

		public ParsedMessage(String error, byte[] msg)
		{
			this.Error = error;
			Message = msg;
			Fields = new SortedDictionary<String, Object>();
		}

		public ParsedMessage(String error, SortedDictionary<String, Object> fields)
		{
			this.Error = error;
			Fields = fields;
			Message = new byte[0];
		}
	}


	internal static class Parser
	{
		/// <summary>
		/// Set only in the static constructor; every lookup and both encode/decode walks read from
		/// this one tree.
		/// </summary>
		static String resourceFile;
		static SyntaxTree syntaxTree;

		/// <summary>
		/// Runs once, before the first use of Parser. Any failure to open or import the resource is
		/// rewrapped as SyntaxTreeLoadException; because it escapes a static constructor, callers
		/// see a TypeInitializationException and the type stays unusable for the rest of the
		/// application domain.
		/// </summary>
		static Parser()
		{
			resourceFile = Info.Name + ".Messages.SyntaxTree.evvimex";
			syntaxTree = new SyntaxTree();
			try {
				Stream tree = AppStorage.LoadFile(resourceFile);
				syntaxTree.Import(tree);
			} catch (Exception ex) {
				throw new SyntaxTreeLoadException(String.Format("Failed to load the syntax tree! {0}", ex.Message));
			}
		}

		/// <summary>
		/// Produces the SHA-1 digest as uppercase hex, two characters per byte, so the 20-byte
		/// digest becomes a 40-character string.
		/// </summary>
		public static String HashMessage(byte[] message)
		{
			SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
			String sig = "";
			foreach (byte hashed in sha.ComputeHash(message))
				sig += String.Format("{0:X2}", hashed);
			return sig;
		}

		/// <summary>
		/// Unknown market names fall back to the id stored under "none".
		/// </summary>
		public static UInt32 Market(String name)
		{
			if (!syntaxTree.Name2Value["market-id_market"].ContainsKey(name))
				name = "none";
			return syntaxTree.Name2Value["market-id_market"][name];
		}

		/// <summary>
		/// Ids missing from the list give "unknown" instead of failing.
		/// </summary>
		public static String Market(UInt32 mid)
		{
			if (syntaxTree.Value2Name["market-id_market"].ContainsKey(mid))
				return (String)syntaxTree.Value2Name["market-id_market"][mid];
			return ("unknown");
		}

		/// <summary>
		/// A key of UInt32.MaxValue acts as the list's catch-all and is used when the exact value
		/// is absent; null means the list is missing or has neither entry.
		/// </summary>
		public static Object ListLookup(String listName, UInt32 value)
		{
			if (!syntaxTree.Value2Name.ContainsKey(listName))
				return null;

			if (syntaxTree.Value2Name[listName].ContainsKey(value))
				return syntaxTree.Value2Name[listName][value];
			if (syntaxTree.Value2Name[listName].ContainsKey(UInt32.MaxValue))
				return syntaxTree.Value2Name[listName][UInt32.MaxValue];

			return null;
		}

		/// <summary>
		/// Unlike the value-to-name direction, there is no catch-all here: a missing list or name
		/// gives null.
		/// </summary>
		public static Object ListLookup(String listName, Object name)
		{
			if (!syntaxTree.Name2Value.ContainsKey(listName))
				return null;

			if (!syntaxTree.Name2Value[listName].ContainsKey(name))
				return null;
			return syntaxTree.Name2Value[listName][name];
		}

		/// <summary>
		/// Casts each numeric key of the "cmd" list to a single byte, matching the one-byte command
		/// header that DecodeMessage reads.
		/// </summary>
		public static List<byte> ValidCommandBytes()
		{
			List<byte> bytes = new List<byte>();
			byte cmd;

			foreach (UInt32 value in syntaxTree.Value2Name["cmd"].Keys) {
				cmd = (byte)value;
				bytes.Add(cmd);
			}

			return bytes;
		}

		/// <summary>
		/// Returns null for an unknown command name, so callers can tell it apart from a valid code
		/// of zero.
		/// </summary>
		public static byte? ValidCommandByte(String command)
		{
			if (syntaxTree.Name2Value["cmd"].ContainsKey(command))
				return (byte)syntaxTree.Name2Value["cmd"][command];

			return null;
		}

		/// <summary>
		/// The market id sits in the top 8 bits: 0x03000123 &gt;&gt; 24 gives 3, which Market then
		/// names, or reports as "unknown".
		/// </summary>
		public static String MarketFromUid(UInt32 uniqueId)
		{
			UInt32 mid = uniqueId >> 24;
			return Market(mid);
		}

		/// <summary>
		/// The low 24 bits hold the serial: 0x03000123 &amp; 0x00FFFFFF gives 0x000123.
		/// </summary>
		public static UInt32 SerialNumberFromUniqueId(UInt32 uniqueId)
		{
			return uniqueId & 0x00FFFFFF;
		}

		/// <summary>
		/// Inverse of the two splitters; unknown market names use the "none" id. The serial is
		/// masked to 24 bits first, so 0x01000005 contributes only 5, and the shift by 24 keeps
		/// only the low 8 bits of the market id. Market 3 with serial 0x123 gives 0x03000123.
		/// </summary>
		public static UInt32 UniqueIdFromMarketSerialNumber(String market, UInt32 serialNumber)
		{
			UInt32 marketId = 0;

			marketId = Market(market);
			return (serialNumber & 0x00FFFFFF) + (marketId << 24);
		}

		/// <summary>
		/// With parse false only the two header bytes are decoded, which yields the command and
		/// length without walking the syntax tree. An empty commandName means the name is taken
		/// from the first byte.
		/// </summary>
		public static ParsedMessage DecodeMessage(byte[] message, String commandName, bool parse)
		{
			// Both header bytes are read unconditionally below, so anything shorter is rejected up
			// front.
			if (message.Length < 2)
				return (new ParsedMessage("Invalid message, too small!"));

			SortedDictionary<String, Object> fields = new SortedDictionary<String, Object>();

			// Decode command field
			byte[] msg_cmd = new byte[] { message[0] };
			// A caller-supplied name takes precedence, and the first byte is then not consulted.
			if (commandName == String.Empty) {
				commandName = (String)ConvertTypes.Bin2Type("list", msg_cmd, "cmd");
				if (commandName == String.Empty)
					return (new ParsedMessage("Unknown command type!"));
			}
			fields["cmd"] = commandName;

			// Decode length field
			byte[] msg_len = new byte[] { message[1] };
			fields["len"] = ConvertTypes.Bin2Type("uint", msg_len, String.Empty);

			if (!parse)
				return (new ParsedMessage(String.Empty, fields));

			// Decode parsed fields
			BitString msg = new BitString();
			msg.String = message;
			msg.GetNext(2 * 8);		// Eat the first two bytes
			// decode fills fields in place and returns an empty string when the walk finished
			// cleanly.
			String errors = decode(msg, commandName, syntaxTree.Commands[commandName], fields, String.Empty);
			// A non-empty result for one more bit means bits remain after the walk; the fields
			// decoded so far are still returned with the error.
			byte[] leftover = msg.GetNext(1);
			if (leftover.Length != 0)
				return new ParsedMessage("Message not fully decoded! " + errors, fields);

			return (new ParsedMessage(errors, fields));
		}

		/// <summary>
		/// Walks one action list, consuming bits from message and writing values into fields under
		/// prefix plus the action's name. name is the command or fragment name and is passed to
		/// Bin2Type joined to the field name. Returns the first error hit, or empty. References
		/// through source and size use bare names, without prefix.
		/// </summary>
		private static String decode(BitString message, String name, SyntaxTrees tree, SortedDictionary<String, Object> fields, String prefix)
		{
			String fieldName, fieldType;
			Object fieldSource;
			byte[] fieldValue;
			Object objSize, fieldValueObj;
			UInt32 bitSize, byteSize;
			String srcName;
			SyntaxTreeConditions conditions;
			SyntaxTrees tmp_tree;
			String fragName, fragPrefix, error;
			int x;

			foreach (SyntaxTreeActions action in tree) {
				fieldName = (String)action["name"];
				fieldType = (String)action["action"];
				// A primitive type takes its value from a referenced field, from a constant, or
				// from the next bits of the message.
				if (syntaxTree.Types.Contains(fieldType)) {
					fieldSource = action["source"];
					fieldValue = null;
					// A string source copies an earlier decoded numeric field without consuming
					// bits; the value is turned back into bytes so that Bin2Type below can convert
					// it to this field's type.
					if (fieldSource is String) {
						if (!fields.ContainsKey((String)fieldSource))
							return (String.Format("Reference made to undecoded field '{0}' in '{1}'!", fieldSource ?? "null", fieldName));
						fieldValueObj = fields[(String)fieldSource];
						if (fieldValueObj is UInt32) {
							fieldValue = ConvertTypes.Type2Bin("uint", fieldValueObj, String.Empty);
						} else if (fieldValueObj is float) {
							fieldValue = ConvertTypes.Type2Bin("float", fieldValueObj, String.Empty);
						} else {
							return (String.Format("Reference made to field with non-numerical value, '{0}' = '{1}' in '{2}'!", fieldSource ?? "null", fieldValueObj ?? "null", fieldName));
						}
					} else if (fieldSource is UInt32) {
						fieldValue = ConvertTypes.Type2Bin("uint", fieldSource, String.Empty);
					} else if (fieldSource is float) {
						fieldValue = ConvertTypes.Type2Bin("float", fieldSource, String.Empty);
					} else {
						// Size is either a fixed bit count or the name of an earlier decoded field
						// whose UInt32 value gives the count; a boxed float there makes the cast
						// throw.
						objSize = action["size"];
						if (objSize is UInt32) {
							bitSize = (UInt32)objSize;
						} else if (fields.ContainsKey((String)objSize)) {
							bitSize = (UInt32)fields[(String)objSize];
						} else {
							return (String.Format("Reference made to undecoded field '{0}' in '{1}'!", objSize ?? "null", fieldName));
						}
						// Rounds the bit count up to whole bytes: 12 bits need 2, 16 bits need 2
						// and 0 bits need 0. Getting fewer bytes back means the message ended
						// inside this field.
						byteSize = ((bitSize / 8) + ((bitSize % 8) > 0 ? (UInt32)1 : (UInt32)0));
						fieldValue = message.GetNext((int)bitSize);
						if (fieldValue.Length < byteSize)
							return (String.Format("Premature end of message at field '{0}'!", fieldName));
					}
					// Unnamed actions still consume their bits but store nothing, so a tree can
					// step over padding or reserved bits.
					if (fieldName != null)
						fields[prefix + fieldName] = ConvertTypes.Bin2Type(fieldType, fieldValue, name + "_" + fieldName);
				} else if (fieldType == "select") {
					// Resolve reference field
					srcName = (String)action["source"];
					// Select picks a sub-list by the value of an already decoded field. The key
					// must match in both value and boxed type, so UInt32 5 does not match the
					// string "5". UInt32.MaxValue is the fallback branch, and with neither present
					// the action is skipped without error.
					if (!fields.ContainsKey(srcName))
						return (String.Format("Reference made to undecoded field '{0}' in '{1}'!", srcName, fieldName));
					fieldValueObj = fields[srcName];
					conditions = (SyntaxTreeConditions)action["select"];
					tmp_tree = null;
					if (conditions.ContainsKey(fieldValueObj))
						tmp_tree = conditions[fieldValueObj];
					else if (conditions.ContainsKey(UInt32.MaxValue))
						tmp_tree = conditions[UInt32.MaxValue];
					if (tmp_tree == null)
						continue;
					// The chosen branch keeps the current prefix and name, so its fields land
					// beside the surrounding ones.
					error = decode(message, name, tmp_tree, fields, prefix);
					if (error != String.Empty)
						return error;

				} else {
					// Any other action type names a fragment. The start bit position is saved so
					// that the raw bits of all repetitions can be read back afterwards.
					x = message.BitPos;
					fragName = fieldType;
					fragPrefix = prefix + action["prefix"];

					if (!syntaxTree.Fragments.ContainsKey(fragName))
						return (String.Format("Reference made to unknown fragment '{0}' in '{1}'!", fragName, fieldName));
					tmp_tree = syntaxTree.Fragments[fragName];

					// Here size is a repetition count, not a bit width.
					objSize = action["size"];
					if (objSize is UInt32) {
						bitSize = (UInt32)objSize;
					} else if (fields.ContainsKey((String)objSize)) {
						bitSize = (UInt32)fields[(String)objSize];
					} else {
						return (String.Format("Reference made to undecoded field '{0}' in '{1}'!", objSize ?? "null", fieldName));
					}

					// With count 1 the fragment's fields get fragPrefix alone; with count 3 and
					// fragPrefix "leg_" they get "leg_0_", "leg_1_" and "leg_2_". Count 0 decodes
					// nothing.
					for (int i = 0; i < bitSize; i++) {
						String tmp_prefix = fragPrefix;
						if (bitSize > 1)
							tmp_prefix = fragPrefix + String.Format("{0}_", i);
						error = decode(message, fragName, tmp_tree, fields, tmp_prefix);
						if (error != String.Empty)
							return error;
					}

					// A named fragment action also stores the span of bits its repetitions
					// consumed, re-read from position x, as one unsigned number.
					if (fieldName != null) {
						int y = message.BitPos;
						byte[] fragvalue = message.GetNext(y - x, x);
						fields[prefix + fieldName] = ConvertTypes.Bin2Type("uint", fragvalue, String.Empty);
					}
				}
			}

			return String.Empty;
		}

		/// <summary>
		/// Output is one command byte, one length byte and then the body from encode. The bytes are
		/// returned even when errors is non-empty, so Error has to be checked before the bytes are
		/// used.
		/// </summary>
		public static ParsedMessage EncodeMessage(SortedDictionary<String, Object> fields)
		{
			BitString msg = new BitString();

			if (!fields.ContainsKey("cmd"))
				return new ParsedMessage("Missing command name!");
			String cmdName = (String)fields["cmd"];

			// Encode command name
			byte[] cmd = ConvertTypes.Type2Bin("list", cmdName, "cmd");
			// An empty result is treated as a command name missing from the "cmd" list.
			if (cmd.Length < 1)
				return new ParsedMessage(String.Format("Unknown command name '{0}'!", cmdName));
			// The command byte is followed by a zero byte in the length slot, which keeps the
			// two-byte header that DecodeMessage skips before the body.
			msg.Append(8, cmd);

			// Reserve space for length field
			msg.Append(8, new byte[1]);

			// Encode message fields
			String errors = encode(msg, cmdName, syntaxTree.Commands[cmdName], fields, String.Empty);

			return (new ParsedMessage(errors, msg.String));
		}

		/// <summary>
		/// Mirror of decode: it walks the same action list in the same order and appends bits, so
		/// the output order matches what decode reads. Field names are looked up with prefix, while
		/// size and select references use bare names.
		/// </summary>
		private static String encode(BitString message, String name, SyntaxTrees tree, SortedDictionary<String, Object> fields, String prefix)
		{
			String fieldName, fieldType;
			Object fieldValueObj;
			byte[] fieldValue;
			Object objSize;
			UInt32 bitSize;
			String srcName;
			SyntaxTreeConditions conditions;
			SyntaxTrees tmp_tree;
			String fragName, fragPrefix, error;

			foreach (SyntaxTreeActions action in tree) {
				fieldName = (String)action["name"];
				fieldType = (String)action["action"];
				if (syntaxTree.Types.Contains(fieldType)) {
					// Fields with a source are filled on decode from another field or a constant
					// and occupy no bits, so nothing is written for them.
					if (action["source"] != null)
						continue;
					if (fieldName != null) {
						String fields_name = prefix + fieldName;
						if (!fields.ContainsKey(fields_name))
							return (String.Format("Missing field '{0}'!", fields_name));
						fieldValueObj = fields[fields_name];
					} else {
						// Unnamed actions are padding and are written as false or zero at the
						// declared width.
						if (fieldType == "bool") {
							fieldValueObj = false;
						} else {
							fieldValueObj = (UInt32)0;
						}
					}
					objSize = action["size"];
					if (objSize is UInt32) {
						bitSize = (UInt32)objSize;
					} else if (fields.ContainsKey((String)objSize)) {
						bitSize = (UInt32)fields[(String)objSize];
					} else {
						return (String.Format("Reference made to missing field '{0}' in '{1}'!", objSize ?? "null", fieldName));
					}
					// Type2Bin converts the value, and Append writes bitSize bits of the result.
					fieldValue = ConvertTypes.Type2Bin(fieldType, fieldValueObj, name + "_" + fieldName);
					message.Append((int)bitSize, fieldValue);
				} else if (fieldType == "select") {
					// Resolve reference field
					srcName = (String)action["source"];
					if (!fields.ContainsKey(srcName))
						return (String.Format("Reference made to missing field '{0}' in '{1}'!", srcName, fieldName));
					fieldValueObj = fields[srcName];
					conditions = (SyntaxTreeConditions)action["select"];
					tmp_tree = null;
					if (conditions.ContainsKey(fieldValueObj))
						tmp_tree = conditions[fieldValueObj];
					else if (conditions.ContainsKey(UInt32.MaxValue))
						tmp_tree = conditions[UInt32.MaxValue];
					// With no matching branch and no UInt32.MaxValue fallback nothing is written,
					// just as decode skips the action.
					if (tmp_tree == null)
						continue;
					error = encode(message, name, tmp_tree, fields, prefix);
					if (error != String.Empty)
						return error;
				} else {
					// Repetitions use the same prefix scheme as decode, so keys produced by
					// decoding line up here. The fragment's own named value is not written,
					// because decode derives it from the bits.
					fragName = fieldType;
					fragPrefix = prefix + action["prefix"];

					if (!syntaxTree.Fragments.ContainsKey(fragName))
						return (String.Format("Reference made to unknown fragment '{0}' in '{1}'!", fragName, fieldName));
					tmp_tree = syntaxTree.Fragments[fragName];

					objSize = action["size"];
					if (objSize is UInt32) {
						bitSize = (UInt32)objSize;
					} else if (fields.ContainsKey((String)objSize)) {
						bitSize = (UInt32)fields[(String)objSize];
					} else {
						return (String.Format("Reference made to missing field '{0}' in '{1}'!", objSize ?? "null", fieldName));
					}

					for (int i = 0; i < bitSize; i++) {
						String tmp_prefix = fragPrefix;
						if (bitSize > 1)
							tmp_prefix = fragPrefix + String.Format("{0}_", i);
						error = encode(message, fragName, tmp_tree, fields, tmp_prefix);
						if (error != String.Empty)
							return error;
					}
				}
			}

			return String.Empty;
		}
	}
}
