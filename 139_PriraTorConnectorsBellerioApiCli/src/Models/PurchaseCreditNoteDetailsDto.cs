/*
 * Describes one credit note with its parties, totals, an optional PDF payload and its line items,
 * as read from and written to JSON. Newtonsoft honours the DataContract attributes, so only the
 * DataMember properties map, using the snake_case keys given in Name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;

[DataContract]
internal sealed class PurchaseCreditNoteDetailsDto
{
    /// <summary>
    /// EmitDefaultValue false on every member means nulls and zeros are left out when serialising;
    /// for example, an Amount of 0 is not written at all.
    /// </summary>
    [DataMember(Name = "invoice_id", EmitDefaultValue = false)]
    public string InvoiceId { get; set; }

    [DataMember(Name = "invoice_number", EmitDefaultValue = false)]
    public string InvoiceNumber { get; set; }

    [DataMember(Name = "purchase_number", EmitDefaultValue = false)]
    public string PurchaseNumber { get; set; }

    [DataMember(Name = "customer_abn", EmitDefaultValue = false)]
    public string CustomerAbn { get; set; }

    [DataMember(Name = "supplier_abn", EmitDefaultValue = false)]
    public string SupplierAbn { get; set; }

    [DataMember(Name = "customer_name", EmitDefaultValue = false)]
    public string CustomerName { get; set; }

    [DataMember(Name = "supplier_name", EmitDefaultValue = false)]
    public string SupplierName { get; set; }

    [DataMember(Name = "customer_email", EmitDefaultValue = false)]
    public string CustomerEmail { get; set; }

    [DataMember(Name = "supplier_email", EmitDefaultValue = false)]
    public string SupplierEmail { get; set; }

    [DataMember(Name = "issue_date", EmitDefaultValue = false)]
    public string IssueDate { get; set; }

    [DataMember(Name = "due_date", EmitDefaultValue = false)]
    public string DueDate { get; set; }

    [DataMember(Name = "amount", EmitDefaultValue = false)]
    public decimal Amount { get; set; }

    [DataMember(Name = "sub_total", EmitDefaultValue = false)]
    public decimal SubTotal { get; set; }

    [DataMember(Name = "tax", EmitDefaultValue = false)]
    public decimal Tax { get; set; }

    /// <summary>
    /// Kept as a plain integer code and passed through as received.
    /// </summary>
    [DataMember(Name = "tax_type", EmitDefaultValue = false)]
    public int TaxType { get; set; }

    [DataMember(Name = "download_count", EmitDefaultValue = false)]
    public int DownloadCount { get; set; }

    [DataMember(Name = "pdf_data", EmitDefaultValue = false)]
    public string PdfData { get; set; }

    /// <summary>
    /// Stays null when the items key is missing from the JSON, rather than becoming an empty list.
    /// </summary>
    [DataMember(Name = "items", EmitDefaultValue = false)]
    public List<PurchaseCreditNoteItemDto> Items { get; set; }
}
