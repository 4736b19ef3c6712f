/*
 * One field definition of a document profile, bound from a Field child of Fields, with all values
 * as text.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class DocumentProfileField
    {
        [System.Xml.Serialization.XmlElement("NField")]
        public string NField { get; set; }

        [System.Xml.Serialization.XmlElement("Name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElement("Caption")]
        public string Caption { get; set; }

        /// <summary>
        /// Visible and Mandatory are strings, so flag values are kept exactly as written.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Visible")]
        public string Visible { get; set; }

        [System.Xml.Serialization.XmlElement("Mandatory")]
        public string Mandatory { get; set; }

        [System.Xml.Serialization.XmlElement("Type")]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlElement("Description")]
        public string Description { get; set; }

        /// <summary>
        /// MaxLength is text, not a number, so no numeric check happens on read and callers must
        /// parse it.
        /// </summary>
        [System.Xml.Serialization.XmlElement("MaxLength")]
        public string MaxLength { get; set; }

        [System.Xml.Serialization.XmlElement("Adminprotect")]
        public string Adminprotect { get; set; }
    }
}
