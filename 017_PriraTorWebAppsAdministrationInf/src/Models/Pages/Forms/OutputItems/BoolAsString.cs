/*
 * Wraps a bool so XML serialization reads and writes it as plain element text, and converts
 * implicitly back to bool.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems
{
    public struct BoolAsString : IXmlSerializable
    {
        public bool Value { get; set; }

        public static implicit operator bool(BoolAsString obj)
        {
            return obj.Value;
        }
        
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Reads the element's text content, then consumes its end tag; empty or non-boolean
            // text makes bool.Parse throw.
            var inner = reader.ReadString();
            reader.ReadEndElement();
            Value = bool.Parse(inner.ToLower());
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes "True" or "False", which ReadXml parses back.
            var stringValue = Value.ToString();
            writer.WriteString(stringValue);
        }
    }
}
