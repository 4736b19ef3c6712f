/*
 * XML model of a purchase credit note, filled by ModelConverter and written by XmlSerializer. Each
 * property's XmlElement name fixes its element name, so renaming a property leaves the XML
 * unchanged, but editing an attribute name changes the output.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PriraTor.Connectors.Bellerio.PEPPOL.Xml.Models;

[DataContract]
public class PurchaseCreditNote : IInvoiceType
{
    [XmlElement("Type")]
    public string Type
    {
        get => "PurchaseCreditNote";
        // The setter exists only because XmlSerializer needs a public setter to include the
        // property; a value set on it, as on deserialisation, is ignored.
        set { }
    }

    [XmlElement("InvoiceId")]
    public string? InvoiceId { get; set; }

    [XmlElement("InvoiceNumber")]
    public string? InvoiceNumber { get; set; }

    [XmlElement("PurchaseNumber")]
    public string? PurchaseNumber { get; set; }

    [XmlElement("CustomerAbn")]
    public string? CustomerAbn { get; set; }

    [XmlElement("SupplierAbn")]
    public string? SupplierAbn { get; set; }

    [XmlElement("CustomerName")]
    public string? CustomerName { get; set; }

    [XmlElement("SupplierName")]
    public string? SupplierName { get; set; }

    [XmlElement("CustomerEmail")]
    public string? CustomerEmail { get; set; }

    [XmlElement("SupplierEmail")]
    public string? SupplierEmail { get; set; }

    [XmlElement("IssueDate")]
    public string? IssueDate { get; set; }

    [XmlElement("DueDate")]
    public string? DueDate { get; set; }

    /// <summary>
    /// Amounts are strings already formatted by the converter, so the serialiser writes them
    /// exactly as given rather than applying its own number format.
    /// </summary>
    [XmlElement("Amount")]
    public string? Amount { get; set; }

    [XmlElement("SubTotal")]
    public string? SubTotal { get; set; }

    [XmlElement("Tax")]
    public string? Tax { get; set; }

    /// <summary>
    /// TaxType and DownloadCount are value types, so they are always written, as 0 when never set.
    /// </summary>
    [XmlElement("TaxType")]
    public int TaxType { get; set; }

    [XmlElement("DownloadCount")]
    public int DownloadCount { get; set; }

    [XmlElement("PdfData")]
    public string? PdfData { get; set; }

    /// <summary>
    /// Serialises as an Items element holding one Item element per line; a null list leaves the
    /// Items element out.
    /// </summary>
    [XmlArray("Items")]
    [XmlArrayItem("Item")]
    public List<PurchaseCreditNoteItem>? Items { get; set; }

    [XmlElement("Note")]
    public string? Note { get; set; }

    [XmlElement("CurrencyCode")]
    public string? CurrencyCode { get; set; }

    [XmlElement("CountryCode")]
    public string? CountryCode { get; set; }

    [XmlElement("BuyerReference")]
    public string? BuyerReference { get; set; }

    [XmlElement("ContractDocumentReference")]
    public string? ContractDocumentReference { get; set; }

    [XmlElement("OriginatorDocumentReference")]
    public string? OriginatorDocumentReference { get; set; }
}
