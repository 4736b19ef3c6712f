/*
 * Holds one credit note in full as read by Newtonsoft.Json, which takes key names from the
 * DataMember attributes of this DataContract type. Every string and list is nullable, so any key
 * the server omits simply leaves null. The numeric members fall back to zero instead.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

[DataContract]
internal sealed class PurchaseCreditNoteDetailsDto
{
	/// <summary>
	/// Id comes from the key invoice_id rather than one named Id, so renaming the property leaves
	/// the wire format unchanged.
	/// </summary>
	[DataMember(Name = "invoice_id", EmitDefaultValue = false)]
	public string? Id { get; set; }

	[DataMember(Name = "CreditNoteNumber", EmitDefaultValue = false)]
	public string? CreditNoteNumber { get; set; }

	[DataMember(Name = "OrderReference", EmitDefaultValue = false)]
	public string? OrderReference { get; set; }

	[DataMember(Name = "CustomerNZBN", EmitDefaultValue = false)]
	public string? CustomerNZBN { get; set; }

	[DataMember(Name = "SupplierNZBN", EmitDefaultValue = false)]
	public string? SupplierNZBN { get; set; }

	[DataMember(Name = "CustomerName", EmitDefaultValue = false)]
	public string? CustomerName { get; set; }

	[DataMember(Name = "SupplierName", EmitDefaultValue = false)]
	public string? SupplierName { get; set; }

	[DataMember(Name = "CustomerEmail", EmitDefaultValue = false)]
	public string? CustomerEmail { get; set; }

	[DataMember(Name = "SupplierEmail", EmitDefaultValue = false)]
	public string? SupplierEmail { get; set; }

	[DataMember(Name = "IssueDate", EmitDefaultValue = false)]
	public string? IssueDate { get; set; }

	[DataMember(Name = "DueDate", EmitDefaultValue = false)]
	public string? DueDate { get; set; }

	/// <summary>
	/// With EmitDefaultValue = false, a zero amount would be omitted if this were serialised, and a
	/// missing one reads back as 0.
	/// </summary>
	[DataMember(Name = "Amount", EmitDefaultValue = false)]
	public decimal Amount { get; set; }

	[DataMember(Name = "TaxExclusiveAmount", EmitDefaultValue = false)]
	public decimal TaxExclusiveAmount { get; set; }

	[DataMember(Name = "TaxAmount", EmitDefaultValue = false)]
	public decimal TaxAmount { get; set; }

	[DataMember(Name = "download_count", EmitDefaultValue = false)]
	public int DownloadCount { get; set; }

	/// <summary>
	/// Attachments come from the singular key Attachment, each element as an AttachmentDto.
	/// </summary>
	[DataMember(Name = "Attachment", EmitDefaultValue = false)]
	public List<AttachmentDto>? Attachments { get; set; }

	/// <summary>
	/// Line items come from the key items as PurchaseCreditNoteItemDto entries.
	/// </summary>
	[DataMember(Name = "items", EmitDefaultValue = false)]
	public List<PurchaseCreditNoteItemDto>? Items { get; set; }

	[DataMember(Name = "Note", EmitDefaultValue = false)]
	public string? Note { get; set; }

	[DataMember(Name = "CurrencyCode", EmitDefaultValue = false)]
	public string? CurrencyCode { get; set; }

	[DataMember(Name = "CountryCode", EmitDefaultValue = false)]
	public string? CountryCode { get; set; }

	[DataMember(Name = "BuyerReference", EmitDefaultValue = false)]
	public string? BuyerReference { get; set; }

	[DataMember(Name = "ContractDocumentReference", EmitDefaultValue = false)]
	public string? ContractDocumentReference { get; set; }

	[DataMember(Name = "OriginatorDocumentReference", EmitDefaultValue = false)]
	public string? OriginatorDocumentReference { get; set; }
}
