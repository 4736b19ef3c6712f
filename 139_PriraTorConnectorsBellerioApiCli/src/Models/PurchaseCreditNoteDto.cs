/*
 * Summary row for a credit note in a list response. It holds a subset of the detail fields,
 * without parties, PDF data or items.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;

[DataContract]
internal sealed class PurchaseCreditNoteDto
{
    /// <summary>
    /// Unlike the other members, the key is Id. Newtonsoft falls back to case-insensitive matching
    /// when reading, so id also binds.
    /// </summary>
    [DataMember(Name = "Id", EmitDefaultValue = false)]
    public string Id { get; set; }

    [DataMember(Name = "invoice_number", EmitDefaultValue = false)]
    public string InvoiceNumber { get; set; }

    [DataMember(Name = "purchase_number", EmitDefaultValue = false)]
    public string PurchaseNumber { get; set; }

    [DataMember(Name = "issue_date", EmitDefaultValue = false)]
    public string IssueDate { get; set; }

    [DataMember(Name = "due_date", EmitDefaultValue = false)]
    public string DueDate { get; set; }

    /// <summary>
    /// A missing amount reads as 0 and cannot be told apart from a real zero.
    /// </summary>
    [DataMember(Name = "amount", EmitDefaultValue = false)]
    public decimal Amount { get; set; }

    [DataMember(Name = "sub_total", EmitDefaultValue = false)]
    public decimal SubTotal { get; set; }

    [DataMember(Name = "tax", EmitDefaultValue = false)]
    public decimal Tax { get; set; }

    [DataMember(Name = "download_count", EmitDefaultValue = false)]
    public int DownloadCount { get; set; }
}
