/*
 * Holds the content details of a document: uri, filename, mimetype, key and size. The sizeInBytes
 * element is typed as an XML Schema nonNegativeInteger but is stored as a string, so the number is
 * never parsed here.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot(ElementName = "ContentBearing", Namespace = "")]
    public class ContentBearing
    {
        [XmlElement(ElementName = "uri")]
        public string Uri { get; set; }

        [XmlElement(ElementName = "filename")]
        public string Filename { get; set; }

        [XmlElement(ElementName = "mimetype")]
        public string Mimetype { get; set; }

        [XmlElement(ElementName = "sizeInBytes", DataType = "nonNegativeInteger")]
        public string SizeInBytes { get; set; }

        [XmlElement(ElementName = "key")]
        public string Key { get; set; }
    }
}
