/*
 * Binds the detailed purchase invoice payload through data-contract serialization, with each
 * property tied to the snake_case key in its DataMember. PurchaseInvoiceDetailsMapper reads it
 * into PurchaseInvoiceDetails, mapping the nested items one by one. Because EmitDefaultValue is
 * false on every member, writing this type leaves out nulls and zeros.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;

[DataContract]
internal sealed class PurchaseInvoiceDetailsDto
{
    /// <summary>
    /// Id 
    /// </summary>
    [DataMember(Name = "invoice_id", EmitDefaultValue = false)]
    public string? InvoiceId { get; set; } = null!;

    /// <summary>
    /// The invoice number is kept apart from InvoiceId; both are copied separately by the mapper.
    /// </summary>
    [DataMember(Name = "invoice_number", EmitDefaultValue = false)]
    public string? InvoiceNumber { get; set; } = null!;

    /// <summary>
    /// WEB reference / PO
    /// </summary>
    [DataMember(Name = "purchase_number", EmitDefaultValue = false)]
    public string? PurchaseNumber { get; set; } = null!;

    /// <summary>
    /// ABN of customer
    /// </summary>
    [DataMember(Name = "customer_abn", EmitDefaultValue = false)]
    public string? CustomerAbn { get; set; } = null!;

    /// <summary>
    /// ABN of supplier
    /// </summary>
    [DataMember(Name = "supplier_abn", EmitDefaultValue = false)]
    public string? SupplierAbn { get; set; } = null!;

    /// <summary>
    /// Names and emails come in customer and supplier pairs, mirroring the ABN pair above. Each
    /// starts as null and stays null if its key is absent.
    /// </summary>
    [DataMember(Name = "customer_name", EmitDefaultValue = false)]
    public string? CustomerName { get; set; } = null!;

    [DataMember(Name = "supplier_name", EmitDefaultValue = false)]
    public string? SupplierName { get; set; } = null!;

    [DataMember(Name = "customer_email", EmitDefaultValue = false)]
    public string? CustomerEmail { get; set; } = null!;

    [DataMember(Name = "supplier_email", EmitDefaultValue = false)]
    public string? SupplierEmail { get; set; } = null!;

    /// <summary>
    /// YYYY-MM-DD
    /// </summary>        
    [DataMember(Name = "issue_date", EmitDefaultValue = false)]
    public string? IssueDate { get; set; } = null!;

    /// <summary>
    /// YYYY-MM-DD
    /// </summary>
    [DataMember(Name = "due_date", EmitDefaultValue = false)]
    public string? DueDate { get; set; } = null!;

    /// <summary>
    /// Amounts are non-nullable decimals, so an absent amount reads as 0. A zero amount is omitted
    /// when written, because EmitDefaultValue is false.
    /// </summary>
    [DataMember(Name = "amount", EmitDefaultValue = false)]
    public decimal Amount { get; set; }

    [DataMember(Name = "sub_total", EmitDefaultValue = false)]
    public decimal SubTotal { get; set; }

    /// <summary>
    /// The shown code never compares Tax with SubTotal or Amount; the three are carried as separate
    /// values.
    /// </summary>
    [DataMember(Name = "tax", EmitDefaultValue = false)]
    public decimal Tax { get; set; }

    /// <summary>
    /// 0 - Ex, 1 - Inc, 2 - None
    /// </summary>
    [DataMember(Name = "tax_type", EmitDefaultValue = false)]
    public int TaxType { get; set; }

    /// <summary>
    /// Number of times downloaded via API
    /// </summary>
    [DataMember(Name = "download_count", EmitDefaultValue = false)]
    public int DownloadCount { get; set; }

    /// <summary>
    /// base-64 encoded pdf bytes
    /// </summary>
    [DataMember(Name = "pdf_data", EmitDefaultValue = false)]
    public string? PdfData { get; set; } = null!;

    /// <summary>
    /// Items starts null. The mapper calls Select on it unchecked, so a payload without an items
    /// key makes mapping throw.
    /// </summary>
    [DataMember(Name = "items", EmitDefaultValue = false)]
    public List<PurchaseInvoiceItemDto> Items { get; set; } = default!;
}
