/*
 * Maps a purchase invoice XML document onto properties through XmlSerializer element names. It
 * covers the parties and their ABNs, dates and totals kept as text, an embedded PDF as a string,
 * references, and the line items. Type is fixed to "PurchaseInvoice" whatever the XML holds, so
 * the object always identifies as a purchase invoice.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PriraTor.Connectors.Bellerio.PEPPOL.Xml.Models;

[DataContract]
public class PurchaseInvoice : IInvoiceType
{
    [XmlElement("Type")]
    public string? Type
    {
        // Reading always gives "PurchaseInvoice", and serializing writes that same text.
        get => "PurchaseInvoice";
        // Setting ignores the incoming value, so XML that carries a Type element still reads.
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

    /// <summary>
    /// Dates are kept as the raw element text; nothing parses them on read.
    /// </summary>
    [XmlElement("IssueDate")]
    public string? IssueDate { get; set; }

    [XmlElement("DueDate")]
    public string? DueDate { get; set; }

    [XmlElement("Amount")]
    public string? Amount { get; set; }

    [XmlElement("SubTotal")]
    public string? SubTotal { get; set; }

    [XmlElement("Tax")]
    public string? Tax { get; set; }

    /// <summary>
    /// TaxType and DownloadCount are non-nullable, so an absent element leaves them at 0, and text
    /// that is not an integer makes deserialization fail.
    /// </summary>
    [XmlElement("TaxType")]
    public int TaxType { get; set; }

    [XmlElement("DownloadCount")]
    public int DownloadCount { get; set; }

    [XmlElement("PdfData")]
    public string? PdfData { get; set; }

    /// <summary>
    /// Lines are read from an Items wrapper holding one Item element per line. With no Items
    /// element at all, the list stays null rather than empty.
    /// </summary>
    [XmlArray("Items")]
    [XmlArrayItem("Item")]
    public List<PurchaseInvoiceItem>? Items { get; set; }

    [XmlElement("ProjectReference")]
    public string? ProjectReference { get; set; }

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
