/*
 * Describes a document profile: text settings, a wrapped Fields list, and nested layout, options
 * and security objects. A nested object stays null when its element is absent.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("DocumentProfile")]
    [System.Xml.Serialization.XmlTypeAttribute("DocumentProfile")]
    public class DocumentProfile
    {
        [System.Xml.Serialization.XmlElement("Nprofile")]
        public string Nprofile { get; set; }

        /// <summary>
        /// An alias for Nprofile over the same value, so a profile reads from either NPROFILE or
        /// Nprofile. If both appear, the one read later wins, and on write both elements are
        /// emitted with the same text.
        /// </summary>
        [System.Xml.Serialization.XmlElement("NPROFILE")]
        public string NPROFILE
        {
            get { return Nprofile; }
            set { Nprofile = value; }
        }

        [System.Xml.Serialization.XmlElement("Name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElement("Caption")]
        public string Caption { get; set; }

        [System.Xml.Serialization.XmlElement("ProfileDescription")]
        public string ProfileDescription { get; set; }

        [System.Xml.Serialization.XmlElement("Description")]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlElement("Active")]
        public string Active { get; set; }

        /// <summary>
        /// Active, Default and EnableSecurity stay text, so their values are not converted to
        /// booleans.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Default")]
        public string Default { get; set; }

        [System.Xml.Serialization.XmlElement("EnableSecurity")]
        public string EnableSecurity { get; set; }

        /// <summary>
        /// Fields wraps repeated Field children, and each one becomes a DocumentProfileField.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("Field", IsNullable = false)]
        [System.Xml.Serialization.XmlArray("Fields")]
        public DocumentProfileField[] Fields { get; set; }

        [System.Xml.Serialization.XmlElement("Layout")]
        public DocumentProfileLayout Layout { get; set; }

        [System.Xml.Serialization.XmlElement("Options")]
        public DocumentProfileOptions Options { get; set; }

        [System.Xml.Serialization.XmlElement("Security")]
        public DocumentProfileSecurity Security { get; set; }
    }
}
