/*
 * A document type record with code, matter, phone book and default entries, all as text.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    /// <summary>
    /// The root element is Documenttype with a lower-case t. In XML, Documenttype and DocumentType
    /// are different names.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("Documenttype")]
    [System.Xml.Serialization.XmlTypeAttribute("Documenttype")]
    public class DocumentType
    {
        [XmlElement("Code")]
        public string Code { get; set; }

        [XmlElement("Matter")]
        public string Matter { get; set; }

        [XmlElement("PhoneBook")]
        public string PhoneBook { get; set; }

        [XmlElement("DefaultBills")]
        public string DefaultBills { get; set; }

        [XmlElement("DefaultCollectionLetters")]
        public string DefaultCollectionLetters { get; set; }
    }
}
