using System;
using System.IO;
using System.Xml.Serialization;

namespace Zenvatec.TapWatch.Shared.Security
{
    /// <summary>
    /// A key file of the program's security forms (a .tw3req request or a .tw3key key), kept as XML.
    /// </summary>
    public abstract class KeyBase<T> where T : KeyBase<T>
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(T));

        public void Serialize(string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName))
                serializer.Serialize(writer, this);
        }

        public static T Deserialize(string fileName)
        {
            using (StreamReader reader = new StreamReader(fileName))
                return (T)serializer.Deserialize(reader);
        }

        /// <summary>True when the file holds a key of this kind.</summary>
        public static bool IsValidSerializationData(string fileName)
        {
            try
            {
                return Deserialize(fileName) != null;
            }
            catch (Exception ex)
            {
                Utility.TraceInformation("Not a " + typeof(T).Name + " file: " + fileName + ": " + ex.Message);
                return false;
            }
        }
    }
}
