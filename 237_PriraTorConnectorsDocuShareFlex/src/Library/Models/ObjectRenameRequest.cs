/*
 * Builds a request body listing objects by handle and class attributes, each with a Displayable
 * child, inside request/objects/object.
 */
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot("request", Namespace = "", IsNullable = false)]
    public class ObjectRenameRequest
    {
        [XmlArray("objects")]
        [XmlArrayItem("object")]
        public ObjectRenameRequestPayload[] Objects { get; set; }
    }

    [XmlRoot("object", Namespace = "")]
    public class ObjectRenameRequestPayload
    {
        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlAttribute("class")]
        public string Class { get; set; }

        /// <summary>
        /// The Displayable child uses the dotted name shown as its exact element tag.
        /// </summary>
        [XmlElement("com.xerox.xcm.elf.Displayable")]
        public Displayable Displayable { get; set; }
    }
}
