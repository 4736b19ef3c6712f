/*
 * Maps the found element that search-style responses return. Its children are collected in
 * document order into a single typed list.
 */
using System.Xml.Serialization;
using System.Xml;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot(ElementName = "found", Namespace = "", IsNullable = false)]
    public class Found
    {
        /// <summary>
        /// The element name chooses the type. An aggregate element is read as an untyped object.
        /// </summary>
        [XmlElement("aggregate", typeof(object))]
        [XmlElement("event", typeof(Event))]
        [XmlElement("group", typeof(Group))]
        [XmlElement("objects", typeof(FoundObjects))]
        [XmlElement("prefixes", typeof(Prefixes))]
        public object[] Items { get; set; }
    }

    [XmlRoot(ElementName = "group", Namespace = "", IsNullable = false)]
    public class Group
    {
        /// <summary>
        /// Captures the first child element that is not mapped.
        /// </summary>
        [XmlAnyElement]
        public XmlElement Any { get; set; }

        /// <summary>
        /// Has no attribute, so it maps to a child element named "Aggregate".
        /// </summary>
        public FoundObject Aggregate { get; set; }
    }
}
