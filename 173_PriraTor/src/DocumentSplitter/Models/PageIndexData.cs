/*
 * Holds one page's entry from the index file, read from a file element; every value except
 * PageNumber is kept as raw text.
 */
using System.Xml.Serialization;

namespace DocumentSplitter.Models
{
    public class PageIndexData
    {
        [XmlElement("FileName")]
        public string filename { get; set; }
        [XmlElement("ABN")]
        public string ABN { get; set; }
        [XmlElement("InvoiceNumber")]
        public string InvoiceNumber { get; set; }
        [XmlElement("InvoiceDate")]
        public string InvoiceDate { get; set; }
        [XmlElement("DocumentType")]
        public string DocumentType { get; set; }
        /// <summary>
        /// This is parsed as an integer, so non-numeric PageNumber text makes deserialization of
        /// the whole index fail.
        /// </summary>
        [XmlElement("PageNumber")]
        public int PageNumber { get; set; }
        [XmlElement("AccountNumber")]
        public string AccountNumber { get; set; }
    }
}
