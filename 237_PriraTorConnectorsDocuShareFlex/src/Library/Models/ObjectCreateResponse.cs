/*
 * Reads an objects root carrying one object child into a FoundObject.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot("objects", Namespace = "", IsNullable = false)]
    public class ObjectCreateResponse
    {
        [XmlElement("object")]
        public FoundObject Object { get; set; }
    }
}
