/*
 * XML round trip of an object through XmlSerializer, which DeviceFinder uses to get an independent
 * copy of a device list: SerializeObject gives the XML text, DeserializeObject builds a new object
 * from it.
 */
using System.IO;
using System.Xml.Serialization;

namespace SOLRELIO.Util
{
    public static class Serializer<T>
    {
        private static readonly XmlSerializer _XmlSerializer = new XmlSerializer(typeof(T));

        /// <summary>
        /// Serializes the object to XML text.
        /// </summary>
        public static string SerializeObject(T value)
        {
            using (StringWriter writer = new StringWriter())
            {
                _XmlSerializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Builds a new object from XML text made by SerializeObject.
        /// </summary>
        public static T DeserializeObject(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)_XmlSerializer.Deserialize(reader);
            }
        }
    }
}
