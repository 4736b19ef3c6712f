/*
 * Maps one <Matter> XML element onto a flat record whose members are all text except the integer
 * NMatter. XmlSerializer matches element names case-sensitively, so an element spelled any other
 * way is ignored and its property stays null. Several properties are renamed from their XML: the
 * "MatterID", "Client" and "Clientcode" elements fill MatterId, ClientName and ClientCode.
 */
using System;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("Matter")]
    [System.Xml.Serialization.XmlTypeAttribute("Matter")]
    public class Matter : IMatter
    {
        [System.Xml.Serialization.XmlElementAttribute("MatterID")]
        public string MatterId { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Client")]
        public string ClientName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Author")]
        public string Author { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Description")]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Partner")]
        public string Partner { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Type")]
        public string Type { get; set; }

        /// <summary>
        /// Kept as raw text, so no boolean or date parsing happens here.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Completed")]
        public string Completed { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AlphaID")]
        public string AlphaID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Controller")]
        public string Controller { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Entity")]
        public string Entity { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Branch")]
        public string Branch { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Department")]
        public string Department { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Clientcode")]
        public string ClientCode { get; set; }

        /// <summary>
        /// This is the only numeric field. A missing element leaves 0, and non-integer text makes
        /// deserialization throw.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("NMatter")]
        public int NMatter { get; set; }
    }
}
