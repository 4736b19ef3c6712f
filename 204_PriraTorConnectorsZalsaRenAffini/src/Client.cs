/*
 * Maps a summary Client XML element to eight text properties, one for each child element named in
 * its attribute.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("Client")]
    [System.Xml.Serialization.XmlTypeAttribute("Client")]
    public class Client : IClient
    {
        [XmlElement(ElementName = "Code")]
        public string Code { get; set; }

        [System.Xml.Serialization.XmlElement("Contact")]
        public string Contact { get; set; }

        [System.Xml.Serialization.XmlElement("Partner")]
        public string Partner { get; set; }

        /// <summary>
        /// The element is Clienttype with a lower-case t. XML names are case sensitive, so an
        /// element named ClientType would not bind here.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Clienttype")]
        public string ClientType { get; set; }

        [System.Xml.Serialization.XmlElement("Name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElement("Entity")]
        public string Entity { get; set; }

        [System.Xml.Serialization.XmlElement("NClient")]
        public string NClient { get; set; }

        /// <summary>
        /// Binds the nested element that is also named Client, separate from the root of the same
        /// name.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Client")]
        public string ClientName { get; set; }
    }
}
