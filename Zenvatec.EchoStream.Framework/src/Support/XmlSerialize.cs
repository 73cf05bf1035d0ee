/*
 * Shared helpers for saving and loading objects as XML fragments. CreateWriter and CreateReader
 * switch the current thread's culture to en-US and return the previous culture through an out
 * parameter. CloseWriter and CloseReader restore that culture, so each Create call must be paired
 * with its Close on the same thread. Reposition finds the n-th fragment by scanning for the XML
 * declaration bytes, ReadName peeks at the root element name, and VerifyReader checks the next
 * element's name before a type deserializes itself.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;

namespace Zenvatec.EchoStream.Framework.Support {
    internal static class XmlSerialize {
        // Constants
        public const string DefaultCulture = "en-US";
        public const string DictionaryEntryTag = "Entry";
        public const string ListItemTag = "Item";
        public const string NameAttribute = "Name";
        public const string KeyAttribute = "Key";
        public const string KeyTypeAttribute = "KeyType";
        public const string ValueTypeAttribute = "ValueType";
        public const string FragmentStart = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

        // Writer
        public static XmlWriter CreateWriter(Stream data, out CultureInfo culture) {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = " ";
            culture = Thread.CurrentThread.CurrentCulture;
            // A fixed culture keeps number formatting, such as the decimal separator in floats,
            // the same on every machine.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(DefaultCulture);
            XmlWriter xml = XmlWriter.Create(data, settings);
            return xml;
        }
        public static void CloseWriter(XmlWriter xml, CultureInfo culture) {
            xml.Close();
            Thread.CurrentThread.CurrentCulture = culture;
        }

        // Reader
        public static XmlReader CreateReader(Stream data, out CultureInfo culture) {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Fragment conformance accepts content with more than one top-level element.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreWhitespace = false;
            settings.IgnoreComments = true;
            culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(DefaultCulture);
            XmlReader xml = XmlReader.Create(data, settings);
            // MoveToContent skips the declaration and leaves the reader on the first element,
            // which is the name ReadName reports.
            xml.MoveToContent();
            return xml;
        }
        public static void CloseReader(XmlReader xml, CultureInfo culture) {
            xml.Close();
            Thread.CurrentThread.CurrentCulture = culture;
        }

        // Methods
        public static string ReadName(Stream data) {
            long position = data.Position;
            CultureInfo culture;
            XmlReader xml = CreateReader(data, out culture);
            string name = xml.Name;
            CloseReader(xml, culture);
            // Restores the original position, because creating the reader moved the stream
            // forward.
            data.Seek(position, SeekOrigin.Begin);
            return name;
        }
        // Move the stream to the start of the given (1-based) fragment.
        public static bool Reposition(Stream data, int index) {
            byte[] marker = new byte[FragmentStart.Length];
            for(int pos=0; pos<FragmentStart.Length; pos++) {
                marker[pos] = Convert.ToByte(FragmentStart[pos]);
            }
            data.Seek(0, SeekOrigin.Begin);
            uint found = 0;
            // Slides a window forward one byte at a time. Each pass reads marker.Length bytes,
            // compares them, then steps back all but one byte. When a match is the index-th one,
            // the code steps back the whole window so the stream sits at that declaration. For
            // example, index 2 stops at the start of the second fragment.
            while(data.Position + marker.Length < data.Length) {
                byte[] block = new byte[marker.Length];
                data.Read(block, 0, marker.Length);
                bool match = true;
                for(int pos=0; pos<marker.Length; pos++) {
                    if(marker[pos] != block[pos]) {
                        match = false;
                        break;
                    }
                }
                if(match && ++found == index) {
                    data.Seek(-marker.Length, SeekOrigin.Current);
                    break;
                }
                data.Seek(1 - marker.Length, SeekOrigin.Current);
            }
            // If fewer than index fragments exist, this returns false and leaves the stream near
            // its end.
            return found == index;
        }
        public static bool VerifyReader(XmlReader xml, string name) { return VerifyReader(xml, name, true); }
        public static bool VerifyReader(XmlReader xml, string name, bool testIfEmpty) {
            // Advances the reader one node before checking, so the reader must sit just before the
            // element to verify. When testIfEmpty is set, an empty element closes the reader and
            // returns false. A name mismatch throws a plain Exception.
            xml.Read();
            if(testIfEmpty && xml.IsEmptyElement) {
                xml.Close();
                return false;
            }
            if(xml.Name != name.Replace("`", ".")) {
                throw new Exception(string.Format("Mismatch of types, can't deserialize {0} into {1}!", xml.Name, name.Replace("`", ".")));
            }
            return true;
        }
    }
}
