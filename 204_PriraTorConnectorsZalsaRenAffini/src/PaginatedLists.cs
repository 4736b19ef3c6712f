/*
 * Defines one page-wrapper type per entity list: Client, DocumentProfile, Document, DocumentType,
 * Employee, Matter and PhoneBook. Each wrapper reads a root element that carries RecordCount and
 * PageCount attributes and collects the repeated item elements beneath it into Items, with no
 * wrapper element. For example, <ListMatter RecordCount="42" PageCount="3"> with twenty <Matter>
 * children yields RecordCount 42, PageCount 3 and twenty Items. The root names match those of the
 * List* collection types, which carry no count attributes.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ListClient")]
    [System.Xml.Serialization.XmlTypeAttribute("ListClient")]
    public class PaginatedClientsList : IPaginatedList<Client>
    {
        /// <summary>
        /// Read from an attribute on the root element. A missing attribute leaves 0, and
        /// non-integer text throws during deserialization.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("RecordCount")]
        public int RecordCount { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("PageCount")]
        public int PageCount { get; set; }

        /// <summary>
        /// Each &lt;Client&gt; child becomes one entry, and child elements with any other name are
        /// not collected here.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Client",
         typeof(Client))]
        public List<Client> Items { get; set; }
    }

    [System.Xml.Serialization.XmlRootAttribute("ListDocumentProfile")]
    [System.Xml.Serialization.XmlTypeAttribute("ListDocumentProfile")]
    public class PaginatedDocumentProfilesList : IPaginatedList<DocumentProfile>
    {
        [System.Xml.Serialization.XmlAttributeAttribute("RecordCount")]
        public int RecordCount { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("PageCount")]
        public int PageCount { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DocumentProfile",
        typeof(DocumentProfile))]
        public List<DocumentProfile> Items { get; set; }
    }
    
    [System.Xml.Serialization.XmlRootAttribute("ListDocument")]
    [System.Xml.Serialization.XmlTypeAttribute("ListDocument")]
    public class PaginatedDocumentsList : IPaginatedList<Document>
    {
        [System.Xml.Serialization.XmlAttributeAttribute("RecordCount")]
        public int RecordCount { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("PageCount")]
        public int PageCount { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Document",
        typeof(Document))]
        public List<Document> Items { get; set; }
    }

    /// <summary>
    /// Unlike most of the other wrappers, this root name is plural, "ListDocumentTypes", and so is
    /// "ListEmployees".
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("ListDocumentTypes")]
    [System.Xml.Serialization.XmlTypeAttribute("ListDocumentTypes")]
    public class PaginatedDocumentTypesList : IPaginatedList<DocumentType>
    {
        [System.Xml.Serialization.XmlAttributeAttribute("RecordCount")]
        public int RecordCount { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("PageCount")]
        public int PageCount { get; set; }

        /// <summary>
        /// The item name is spelled "Documenttype" with a lowercase t, and matching is
        /// case-sensitive, so &lt;DocumentType&gt; children would not be collected.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Documenttype",
        typeof(DocumentType))]
        public List<DocumentType> Items { get; set; }
    }
    
    [System.Xml.Serialization.XmlRootAttribute("ListEmployees")]
    [System.Xml.Serialization.XmlTypeAttribute("ListEmployees")]
    public class PaginatedEmployeesList : IPaginatedList<Employee>
    {
        [System.Xml.Serialization.XmlAttributeAttribute("RecordCount")]
        public int RecordCount { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("PageCount")]
        public int PageCount { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Employee",
        typeof(Employee))]
        public List<Employee> Items { get; set; }
    }
    
    /// <summary>
    /// The root and item names match Matter's own XmlRoot and XmlType, so each item here is read
    /// exactly as a standalone &lt;Matter&gt; would be.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("ListMatter")]
    [System.Xml.Serialization.XmlTypeAttribute("ListMatter")]
    public class PaginatedMattersList : IPaginatedList<Matter>
    {
        [System.Xml.Serialization.XmlAttributeAttribute("RecordCount")]
        public int RecordCount { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("PageCount")]
        public int PageCount { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Matter",
        typeof(Matter))]
        public List<Matter> Items { get; set; }
    }

    [System.Xml.Serialization.XmlRootAttribute("ListPhoneBook")]
    [System.Xml.Serialization.XmlTypeAttribute("ListPhoneBook")]
    public class PaginatedPhoneBooksList : IPaginatedList<Models.PhoneBook>
    {
        [System.Xml.Serialization.XmlAttributeAttribute("RecordCount")]
        public int RecordCount { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("PageCount")]
        public int PageCount { get; set; }

        /// <summary>
        /// PhoneBook implements IXmlSerializable, so each &lt;PhoneBook&gt; child is parsed by its
        /// ReadXml and not by attribute mapping.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PhoneBook",
       typeof(Models.PhoneBook))]
        public List<Models.PhoneBook> Items { get; set; }
    }

}
