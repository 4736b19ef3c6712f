/*
 * Binds the summary form of a purchase invoice. It has the header fields of the details payload
 * but no parties, tax type, PDF or items. PurchaseInvoiceMapper copies it into PurchaseInvoice.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;

[DataContract]
internal sealed class PurchaseInvoiceDto
{
    /// <summary>
    /// The key is "Id" with a capital letter, unlike the other snake_case keys and the invoice_id
    /// key of the details payload.
    /// </summary>
    [DataMember(Name = "Id", EmitDefaultValue = false)]
    public string? Id { get; set; } = null!;

    [DataMember(Name = "invoice_number", EmitDefaultValue = false)]
    public string? InvoiceNumber { get; set; } = null!;

    [DataMember(Name = "purchase_number", EmitDefaultValue = false)]
    public string? PurchaseNumber { get; set; } = null!;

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
    /// Absent numeric fields read as 0, and zero values are left out when written.
    /// </summary>
    [DataMember(Name = "amount", EmitDefaultValue = false)]
    public decimal Amount { get; set; }

    [DataMember(Name = "sub_total", EmitDefaultValue = false)]
    public decimal SubTotal { get; set; }

    [DataMember(Name = "tax", EmitDefaultValue = false)]
    public decimal Tax { get; set; }

    /// <summary>
    /// Number of times downloaded via API
    /// </summary>
    [DataMember(Name = "download_count", EmitDefaultValue = false)]
    public int DownloadCount { get; set; }
}
