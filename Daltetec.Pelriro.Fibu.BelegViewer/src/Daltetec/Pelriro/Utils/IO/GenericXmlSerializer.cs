/*
 * Turns an object into XML text with XmlSerializer and back. Serializing builds the serializer
 * from the value's runtime type, so the value must not be null. Deserializing builds it for the
 * requested type T and casts the result.
 */
using System.IO;
using System.Xml.Serialization;

namespace Daltetec.Pelriro.Utils.IO
{
    /// <summary>
    /// Serialisiert Objekte mit dem XmlSerializer in Zeichenketten und zurück.
    /// </summary>
    public static class GenericXmlSerializer
    {
        public static string SerializeToString(object value)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static T DeserializeFromString<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
