/*
 * Holds one NameonDocuments text value under a DocumentDetails root, the same shape as the client
 * document details.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("DocumentDetails")]
    [System.Xml.Serialization.XmlTypeAttribute("DocumentDetails")]
    public class DocumentDetails
    {
        [System.Xml.Serialization.XmlElement("NameonDocuments")]
        public string NameonDocuments { get; set; }
    }
}
