/*
 * Maps a Document XML element carrying a profile number, document id, filing fields and audit
 * fields, all as text. Several properties bind to element names unlike their own, such as Dept to
 * Department, CreatedDate to Created and IsClinet to ShowonCliNet. A property can therefore be
 * renamed without changing the XML, but editing an attribute string changes which element is read
 * and written.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [XmlRoot("Document")]
    [XmlType(nameof(Document))]
    public class Document : IDocument
    {
        /// <summary>
        /// Upper-case element names such as NPROFILE, DOCID and PATH must match exactly; an element
        /// named Path, for example, would not bind.
        /// </summary>
        [XmlElement("NPROFILE")]
        public string Nprofile { get; set; }

        [XmlElement("DOCID")]
        public string DocId { get; set; }

        [XmlElement("Author")]
        public string Author { get; set; }

        [XmlElement("Branch")]
        public string Branch { get; set; }

        [XmlElement("Department")]
        public string Dept { get; set; }

        [XmlElement("Description")]
        public string Description { get; set; }

        [XmlElement("DMFILENAMEINFO")]
        public string DmFilenameInfo { get; set; }

        [XmlElement("DMFOLDER")]
        public string Dmfolder { get; set; }

        [XmlElement("DOCUMENT_SECURITY")]
        public string DocumentSecurity { get; set; }

        /// <summary>
        /// Dates are strings, so whatever date text the XML carries is kept without parsing.
        /// </summary>
        [XmlElement("Created")]
        public string CreatedDate { get; set; }

        /// <summary>
        /// This model reads Deleted, whereas Document2 reads DeletedDate.
        /// </summary>
        [XmlElement("Deleted")]
        public string DeletedDate { get; set; }

        [XmlElement("DeletedBy")]
        public string DeletedBy { get; set; }

        [XmlElement("Mailed")]
        public string MailedDate { get; set; }

        [XmlElement("EMAILDESCR")]
        public string EmailDescr { get; set; }

        [XmlElement("FILEID")]
        public string FileId { get; set; }

        [XmlElement("ShowonCliNet")]
        public string IsClinet { get; set; }

        [XmlElement("Category")]
        public string Category { get; set; }

        [XmlElement("Operator")]
        public string Operator { get; set; }

        [XmlElement("PATH")]
        public string Path { get; set; }

        [XmlElement("Phonebook")]
        public string Phonebook { get; set; }

        [XmlElement("Precedent")]
        public string Precedent { get; set; }

        [XmlElement("SEARCH")]
        public string Search { get; set; }

        [XmlElement("Sender")]
        public string Sender { get; set; }
    }
}
