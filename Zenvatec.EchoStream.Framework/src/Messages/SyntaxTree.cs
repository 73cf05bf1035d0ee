namespace Zenvatec.EchoStream.Framework.Messages {
   using System;
   using System.Collections.Generic;
   using System.IO;

   using System.Xml;

   using Support;

   /// <summary>
   /// Parsing tree for messages.
   /// <para>
   /// The remaining information is specific to formulating the messages.  A list of 
   /// all responses and request that we understand are available, request are 
   /// reversed by value to name.  Two additional lists of valid types and actions 
   /// are saved along with the tree to test against when desiging messages.
   /// </para></summary>
   internal class SyntaxTree {
      
      /// <summary>
      /// List of command names with a list of command sets that include them.
      /// </summary>
      public SyntaxTreeSets Commands;

      /// <summary>
      /// List of fragment names with a list of fragment sets that include them.
      /// </summary>
      public SyntaxTreeSets Fragments;

      /// <summary>
      /// List of request message commands to formatted response output.
      /// </summary>
      public SyntaxTreeNameListSet Name2Value;
 
      /// <summary>
      /// List of formatted response outptu to request message commands.
      /// </summary>
      public SyntaxTreeValueListSet Value2Name;

      /// <summary>
      /// List of valid zone type names from responses.
      /// </summary>
      public SyntaxTreeStringSet Types;

      /// <summary>
      /// List of valid zone action names from responses
      /// </summary>
      public SyntaxTreeStringSet Actions;

      /// <summary>
      /// Constructs set empty.
      /// </summary>
      public SyntaxTree() {
         // Every field must be non-null and of one of the four set types, because Serialize and
         // Deserialize find the fields by reflection and throw on any other field type.
         Commands = new SyntaxTreeSets();
         Fragments = new SyntaxTreeSets();
         Name2Value = new SyntaxTreeNameListSet();
         Value2Name = new SyntaxTreeValueListSet();
         Types = new SyntaxTreeStringSet();
         Actions = new SyntaxTreeStringSet();
      }

      /// <summary>
      /// Serializes the tree to the XML writer sent.
      /// </summary>
      /// <param name="xml">XML writer to serialize to.</param>
      public void Serialize(XmlWriter xml) {
         // The root element is named after the class, and Deserialize checks for that same name,
         // so renaming the class breaks every saved tree.
         xml.WriteStartElement(GetType().Name);
         object value;
         // The fields are written in the order reflection returns them, and each one is tagged
         // with its field name so Deserialize can match it back.
         foreach (var i in GetType().GetMembers()) {
            if (i.MemberType == System.Reflection.MemberTypes.Field) {
               value = GetType().GetField(i.Name).GetValue(this);
               if (value is SyntaxTreeSets) {
                  ((SyntaxTreeSets)value).Serialize(xml, i.Name);
               } else if (value is SyntaxTreeNameListSet) {
                  ((SyntaxTreeNameListSet)value).Serialize(xml, i.Name);
               } else if (value is SyntaxTreeValueListSet) {
                  ((SyntaxTreeValueListSet)value).Serialize(xml, i.Name);
               } else if (value is SyntaxTreeStringSet) {
                  ((SyntaxTreeStringSet)value).Serialize(xml, i.Name);
               } else {
                  // Adding a public field of any other type makes serialization fail here, so a
                  // new field needs its own branch in both methods.
                  throw new Exception(string.Format("Unknown member type, {0}!", value.GetType().Name));
               }
            }
         }
         xml.WriteEndElement();
      }

      /// <summary>
      /// Deserializes this tree from the XML reader.
      /// </summary>
      /// <param name="xml">XML reader to read from.</param>
      public void Deserialize(XmlReader xml) {
         // If the reader is not on the expected root, the tree is left as it was and nothing is
         // read.
         if (!XmlSerialize.VerifyReader(xml, GetType().Name)) {
            return;
         }

         object value;
         foreach (var i in GetType().GetMembers()) {
            if (i.MemberType == System.Reflection.MemberTypes.Field) {
               value = GetType().GetField(i.Name).GetValue(this);

               // This seeks forward to the next element named for the field's set type, so several
               // fields of the same type rely on being read in the order they were written.
               xml.ReadToFollowing(value.GetType().Name);
               // If the Name attribute does not match, the field is skipped and keeps its empty
               // set, but the reader has already moved past that element.
               if (xml.MoveToAttribute("Name") && xml.Value == i.Name) {
                  // This returns to the element from the Name attribute so ReadSubtree reads the
                  // whole set element.
                  xml.MoveToElement();

                  if (value is SyntaxTreeSets) {
                     ((SyntaxTreeSets)value).Deserialize(xml.ReadSubtree());
                  } else if (value is SyntaxTreeNameListSet) {
                     ((SyntaxTreeNameListSet)value).Deserialize(xml.ReadSubtree());
                  } else if (value is SyntaxTreeValueListSet) {
                     ((SyntaxTreeValueListSet)value).Deserialize(xml.ReadSubtree());
                  } else if (value is SyntaxTreeStringSet) {
                     ((SyntaxTreeStringSet)value).Deserialize(xml.ReadSubtree());
                  } else {
                     throw new Exception(string.Format("Unknown member type, {0}!", value.GetType().Name));
                  }
               }
            }
         }

         // This closes the subtree reader passed in, not the outer reader that Import created.
         xml.Close();
      }

      /// <summary>
      /// Deserializes this tree from the binary stream.
      /// </summary>
      /// <param name="state">Binary stream to read from.</param>
      public void Import(Stream state) {
         try {
            System.Globalization.CultureInfo previous;
            XmlReader x = XmlSerialize.CreateReader(state, out previous);
            // A subtree reader is passed so that Deserialize closing it leaves the outer reader
            // for CloseReader.
            Deserialize(x.ReadSubtree());
            // CloseReader is also handed back the culture that CreateReader replaced.
            XmlSerialize.CloseReader(x, previous);
         } catch (Exception e) {
            // Any failure is rethrown as a plain Exception carrying only the message, so the
            // original exception type and stack are lost to callers.
            throw new Exception("Unable to load the saved syntax tree! " + e.Message);
         }

         // An empty Actions set is taken to mean nothing was restored, even if the other sets were
         // loaded.
         if (Actions.Count == 0) {
            throw new Exception("Nothing restored, saved syntax tree was empty!");
         }
      }

      /// <summary>
      /// Serializes this tree to the binary stream.
      /// </summary>
      /// <param name="state">Binary stream to write to.</param>
      public void Export(Stream state) {
         // Any failure while writing is rethrown as a plain Exception carrying only the message;
         // the state of the stream after a failure is not handled here.
         try {
            System.Globalization.CultureInfo previous;
            // CreateWriter hands back the culture it replaced so that CloseWriter can restore it.
            XmlWriter x = XmlSerialize.CreateWriter(state, out previous);
            Serialize(x);
            XmlSerialize.CloseWriter(x, previous);
         } catch(Exception e) {
            throw new Exception("Unable to save the syntax tree! " + e.Message);
         }
      }

   } // public class SyntaxTree

} // Zenvatec.EchoStream.Framework.Messages namespace
