/*
 * Base mapping for an object element. The handle, class and classType attributes are read
 * directly. Every child element that no subclass property maps is collected in Any.
 */
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot(ElementName = "object", Namespace = "")]
    public class FoundObject
    {
        [XmlAnyElement]
        public XmlElement[] Any { get; set; }

        [XmlAttribute(AttributeName = "handle")]
        public string Handle { get; set; }

        /// <summary>
        /// FoundObjects reads this value to choose the subclass.
        /// </summary>
        [XmlAttribute(AttributeName = "class")]
        public string Class { get; set; }

        [XmlAttribute(AttributeName = "classType")]
        public string ClassType { get; set; }
    }
}
