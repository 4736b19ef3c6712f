/*
 * A second mapping for a Document root with a different element set. It has Matter and Name, lacks
 * the profile, folder and security fields, and spells some names differently. Both classes claim
 * the root Document, so the serializer type picked decides which fields bind, and elements it does
 * not know are ignored.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("Document")]
    [System.Xml.Serialization.XmlTypeAttribute("Document")]
    public class Document2
    {
        /// <summary>
        /// The element is Path here but PATH in the other document model. XML names are case
        /// sensitive, so each model reads only its own spelling.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Path")]
        public string Path { get; set; }

        [System.Xml.Serialization.XmlElement("Name")]
        public string Name { get; set; }

        /// <summary>
        /// The creation date is kept as text, with no parsing.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Created")]
        public string Created { get; set; }

        [System.Xml.Serialization.XmlElement("Matter")]
        public string Matter { get; set; }

        [System.Xml.Serialization.XmlElement("Description")]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlElement("Author")]
        public string Author { get; set; }

        [System.Xml.Serialization.XmlElement("Operator")]
        public string Operator { get; set; }

        [System.Xml.Serialization.XmlElement("Phonebook")]
        public string Phonebook { get; set; }

        [System.Xml.Serialization.XmlElement("Sender")]
        public string Sender { get; set; }

        [System.Xml.Serialization.XmlElement("Precedent")]
        public string Precedent { get; set; }

        [System.Xml.Serialization.XmlElement("Category")]
        public string Category { get; set; }

        [System.Xml.Serialization.XmlElement("ShowonCliNet")]
        public string ShowonCliNet { get; set; }

        [System.Xml.Serialization.XmlElement("Department")]
        public string Department { get; set; }

        [System.Xml.Serialization.XmlElement("Branch")]
        public string Branch { get; set; }

        [System.Xml.Serialization.XmlElement("Mailed")]
        public string Mailed { get; set; }

        /// <summary>
        /// This model reads the DeletedDate element, where the other model reads Deleted.
        /// </summary>
        [System.Xml.Serialization.XmlElement("DeletedDate")]
        public string DeletedDate { get; set; }

        [System.Xml.Serialization.XmlElement("DeletedBy")]
        public string DeletedBy { get; set; }

        /// <summary>
        /// DOCID is the one upper-case element name this model shares with the other document
        /// model.
        /// </summary>
        [System.Xml.Serialization.XmlElement("DOCID")]
        public string DOCID { get; set; }
    }
}
