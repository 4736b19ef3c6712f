/*
 * Wraps the single NameonDocuments text value of a detailed client's DocumentDetails element.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ClientDocumentDetails")]
    [System.Xml.Serialization.XmlTypeAttribute("ClientDocumentDetails")]
    public class ClientDocumentDetails
    {
        [System.Xml.Serialization.XmlElement("NameonDocuments")]
        public string NameonDocuments { get; set; }
    }
}
