/*
 * Converts objects to and from XML with XmlSerializer. SerializeObject writes UTF-8 bytes,
 * indented by default, without any namespace declarations. DeserializeObject reads through
 * CustomXmlTextReader, which reports an empty namespace for every node. This lets namespaced
 * documents still bind to types that declare no namespace.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CalneTix.Plugin {
    static class SerializationUtil {
        internal static byte[] SerializeObject<T>(T obj, bool formatted = true) {
            using (MemoryStream stream = new MemoryStream()) {
                using (XmlTextWriter text_writer = new XmlTextWriter(stream, Encoding.UTF8)) {
                    text_writer.Formatting = formatted ? Formatting.Indented : Formatting.None;

                    XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                    // An empty prefix mapped to an empty namespace suppresses the default xsi and
                    // xsd declarations on the root element.
                    namespaces.Add("", "");
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(text_writer, obj, namespaces);
                    return stream.ToArray();
                }
            }
        }

        internal static T DeserializeObject<T>(StreamReader stream_reader) {
            using (CustomXmlTextReader text_reader = new CustomXmlTextReader(stream_reader)) {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(text_reader);
            }
        }
    }

    /// <summary>
    /// Helper to control the metadata deserialization i.e. ignore
    /// namespace definitions.
    /// </summary>
    class CustomXmlTextReader : System.Xml.XmlTextReader {
        public CustomXmlTextReader(StreamReader stream) : base(stream) { }

        /// <summary>
        /// Overriding this makes every element and attribute appear unqualified to XmlSerializer.
        /// </summary>
        public override string NamespaceURI {
            get { return ""; }
        }
    }
}
