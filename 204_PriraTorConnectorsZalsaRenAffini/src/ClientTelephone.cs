/*
 * Five phone numbers of a detailed client, kept as strings so spaces, plus signs and leading zeros
 * survive unchanged.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ClientTelephone")]
    [System.Xml.Serialization.XmlTypeAttribute("ClientTelephone")]
    public class ClientTelephone
    {
        [System.Xml.Serialization.XmlElement("WorkPhone")]
        public string WorkPhone { get; set; }

        [System.Xml.Serialization.XmlElement("Facsimile")]
        public string Facsimile { get; set; }

        [System.Xml.Serialization.XmlElement("HomePhone")]
        public string HomePhone { get; set; }

        [System.Xml.Serialization.XmlElement("Mobile")]
        public string Mobile { get; set; }

        /// <summary>
        /// Direct is its own element and is not derived from the work phone.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Direct")]
        public string Direct { get; set; }
    }
}
