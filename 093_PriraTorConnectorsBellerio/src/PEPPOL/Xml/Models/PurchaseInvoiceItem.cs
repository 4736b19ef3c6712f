/*
 * Maps one purchase invoice line from XML through XmlSerializer element names, covering
 * identifiers, description, quantity, prices and tax, and references. Quantity, UnitPrice, Amount
 * and TaxAmount stay as text, so no number parsing happens on read.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PriraTor.Connectors.Bellerio.PEPPOL.Xml.Models;

[DataContract]
public class PurchaseInvoiceItem
{
    [XmlElement("ItemId")]
    public string? ItemId { get; set; }

    [XmlElement("Description")]
    public string? Description { get; set; }

    [XmlElement("Quantity")]
    public string? Quantity { get; set; }

    [XmlElement("UnitPrice")]
    public string? UnitPrice { get; set; }

    [XmlElement("Amount")]
    public string? Amount { get; set; }

    [XmlElement("TaxAmount")]
    public string? TaxAmount { get; set; }

    /// <summary>
    /// TaxRate is the only numeric property. An absent element leaves it null, and text that is not
    /// a whole number makes deserialization fail.
    /// </summary>
    [XmlElement("TaxRate")]
    public int? TaxRate { get; set; }

    [XmlElement("Name")]
    public string? Name { get; set; }

    [XmlElement("TaxCode")]
    public string? TaxCode { get; set; }

    [XmlElement("LineId")]
    public string? LineId { get; set; }

    [XmlElement("UnitCode")]
    public string? UnitCode { get; set; }

    [XmlElement("OrderLineReference")]
    public string? OrderLineReference { get; set; }

    [XmlElement("BuyersItemIdentification")]
    public string? BuyersItemIdentification { get; set; }

    [XmlElement("SellersItemIdentification")]
    public string? SellersItemIdentification { get; set; }

    [XmlElement("StandardItemIdentification")]
    public string? StandardItemIdentification { get; set; }
}
