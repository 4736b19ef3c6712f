/*
 * Holds one entry of a purchase invoice list, bound to snake_case JSON keys apart from Id, and
 * read field by field by PurchaseInvoiceMapper.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

[DataContract]
internal sealed class PurchaseInvoiceDto
{
	[DataMember(Name = "Id", EmitDefaultValue = false)]
	public string? Id { get; set; }

	[DataMember(Name = "invoice_number", EmitDefaultValue = false)]
	public string? InvoiceNumber { get; set; }

	[DataMember(Name = "purchase_number", EmitDefaultValue = false)]
	public string? PurchaseNumber { get; set; }

	[DataMember(Name = "issue_date", EmitDefaultValue = false)]
	public string? IssueDate { get; set; }

	[DataMember(Name = "due_date", EmitDefaultValue = false)]
	public string? DueDate { get; set; }

	/// <summary>
	/// Amount, SubTotal and Tax stay 0 when their keys are absent, and zero values are omitted when
	/// the object is written.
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
