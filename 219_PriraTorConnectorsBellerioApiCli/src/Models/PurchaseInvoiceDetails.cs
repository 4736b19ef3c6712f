/*
 * Data holder for one purchase invoice's full details, including its parties, totals, line items
 * and document references.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Bellerio.ApiClients.Models;

public sealed class PurchaseInvoiceDetails
{
    public string? InvoiceId { get; set; }

    public string? InvoiceNumber { get; set; }

    public string? PurchaseNumber { get; set; }

    public string? CustomerAbn { get; set; }

    public string? SupplierAbn { get; set; }

    public string? CustomerName { get; set; }

    public string? SupplierName { get; set; }

    public string? CustomerEmail { get; set; }

    public string? SupplierEmail { get; set; }

    /// <summary>
    /// Dates are kept as unparsed strings, and parsing is left to callers.
    /// </summary>
    public string? IssueDate { get; set; }

    public string? DueDate { get; set; }

    /// <summary>
    /// Amount, SubTotal and Tax are non-nullable decimals, so a missing value cannot be told apart
    /// from zero.
    /// </summary>
    public decimal Amount { get; set; }

    public decimal SubTotal { get; set; }

    public decimal Tax { get; set; }

    public int TaxType { get; set; }

    public int DownloadCount { get; set; }

    public string? PdfAttachmentUrl { get; set; }

    /// <summary>
    /// Items is nullable, so callers must handle null as well as an empty list.
    /// </summary>
    public List<PurchaseInvoiceItem>? Items { get; set; }

    /// <summary>
    /// ProjectReference is the only field here that PurchaseCreditNoteDetails lacks.
    /// </summary>
    public string? ProjectReference { get; set; }

    public string? Note { get; set; }

    public string? CurrencyCode { get; set; }

    public string? CountryCode { get; set; }

    public string? BuyerReference { get; set; }

    public string? ContractDocumentReference { get; set; }

    public string? OriginatorDocumentReference { get; set; }
}
