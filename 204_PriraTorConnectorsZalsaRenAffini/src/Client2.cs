/*
 * Maps a detailed Client XML element. Identifying fields are kept as flat text, and names,
 * documents, address, phones, web, financial and billing data sit in nested objects, alongside
 * repeated Collection and Bank elements. It shares the root name Client with the summary model, so
 * the serializer type chosen decides which shape is produced. A nested object stays null when its
 * element is absent.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("Client")]
    [System.Xml.Serialization.XmlTypeAttribute("Client")]
    public class Client2
    {
        [System.Xml.Serialization.XmlElement("NClient")]
        public string NClient { get; set; }

        /// <summary>
        /// Unlike the summary model, this element is ClientType with a capital T.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ClientType")]
        public string ClientType { get; set; }

        [System.Xml.Serialization.XmlElement("ACN")]
        public string ACN { get; set; }

        [System.Xml.Serialization.XmlElement("ABN")]
        public string ABN { get; set; }

        [System.Xml.Serialization.XmlElement("Permanent")]
        public string Permanent { get; set; }

        [System.Xml.Serialization.XmlElement("ClientCode")]
        public string ClientCode { get; set; }

        [System.Xml.Serialization.XmlElement("MasterGroup")]
        public string MasterGroup { get; set; }

        [System.Xml.Serialization.XmlElement("ClientGroup")]
        public string ClientGroup { get; set; }

        [System.Xml.Serialization.XmlElement("Introduced")]
        public string Introduced { get; set; }

        [System.Xml.Serialization.XmlElement("Introducer")]
        public string Introducer { get; set; }

        [System.Xml.Serialization.XmlElement("ServicePartner")]
        public string ServicePartner { get; set; }

        [System.Xml.Serialization.XmlElement("InitiatedBy")]
        public string InitiatedBy { get; set; }

        [System.Xml.Serialization.XmlElement("Notes")]
        public string Notes { get; set; }

        /// <summary>
        /// Binds the inner element named Client, which is separate from the root.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Client")]
        public string Client { get; set; }

        [System.Xml.Serialization.XmlElement("NameDetails")]
        public ClientNameDetails NameDetails { get; set; }

        [System.Xml.Serialization.XmlElement("DocumentDetails")]
        public ClientDocumentDetails DocumentDetails { get; set; }

        [System.Xml.Serialization.XmlElement("Address")]
        public ClientAddress Address { get; set; }

        [System.Xml.Serialization.XmlElement("Telephone")]
        public ClientTelephone Telephone { get; set; }

        [System.Xml.Serialization.XmlElement("Internet")]
        public ClientInternet Internet { get; set; }

        [System.Xml.Serialization.XmlElement("Financial")]
        public ClientFinancial Financial { get; set; }

        [System.Xml.Serialization.XmlElement("BillingOrAnalysis")]
        public ClientBillingOrAnalysis BillingOrAnalysis { get; set; }

        /// <summary>
        /// XmlElement on an array makes each Collection element a direct child of Client, with no
        /// wrapper. XML with no Collection elements leaves the array null.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Collection")]
        public ClientCollection[] Collection { get; set; }

        /// <summary>
        /// Repeated Bank children bind the same way, and each one becomes a ClientBank entry.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Bank")]
        public ClientBank[] Bank { get; set; }
    }
}
