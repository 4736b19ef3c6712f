/*
 * Name-related text fields of a detailed client, each bound to the element of the same name.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ClientNameDetails")]
    [System.Xml.Serialization.XmlTypeAttribute("ClientNameDetails")]
    public class ClientNameDetails
    {
        /// <summary>
        /// The element is Searchname with a lower-case n, and matching is case sensitive.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Searchname")]
        public string Searchname { get; set; }

        [System.Xml.Serialization.XmlElement("CorrespondenceName")]
        public string CorrespondenceName { get; set; }

        [System.Xml.Serialization.XmlElement("FullTradingName")]
        public string FullTradingName { get; set; }

        [System.Xml.Serialization.XmlElement("MainContact")]
        public string MainContact { get; set; }

        [System.Xml.Serialization.XmlElement("Salutation")]
        public string Salutation { get; set; }

        /// <summary>
        /// Stays a raw string and passes through unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlElement("DefaultRef")]
        public string DefaultRef { get; set; }

        /// <summary>
        /// Kept as text; no lookup is done when it is read.
        /// </summary>
        [System.Xml.Serialization.XmlElement("PhoneBookCode")]
        public string PhoneBookCode { get; set; }
    }
}
