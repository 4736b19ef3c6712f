/*
 * Carries one purchase invoice detail response for PurchaseInvoiceDetailsMapper. Each property is
 * bound to the JSON key given in its DataMember Name, and the keys mix snake_case (invoice_id,
 * download_count, items) with PascalCase, so each Name has to match the response exactly.
 * EmitDefaultValue = false leaves out null strings and zero amounts when the object is written.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

[DataContract]
internal sealed class PurchaseInvoiceDetailsDto
{
	/// <summary>
	/// Bound to invoice_id, unlike the Id key used by PurchaseInvoiceDto.
	/// </summary>
	[DataMember(Name = "invoice_id", EmitDefaultValue = false)]
	public string? Id { get; set; }

	[DataMember(Name = "InvoiceNumber", EmitDefaultValue = false)]
	public string? InvoiceNumber { get; set; }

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

	/// <summary>
	/// Dates stay as strings exactly as received; nothing here parses or checks their format.
	/// </summary>
	[DataMember(Name = "IssueDate", EmitDefaultValue = false)]
	public string? IssueDate { get; set; }

	[DataMember(Name = "DueDate", EmitDefaultValue = false)]
	public string? DueDate { get; set; }

	/// <summary>
	/// A key missing from the response leaves this and the other decimal amounts at 0.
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
	/// The key is the singular Attachment yet holds a list; the mapper reads only its first entry.
	/// </summary>
	[DataMember(Name = "Attachment", EmitDefaultValue = false)]
	public List<AttachmentDto>? Attachments { get; set; }

	/// <summary>
	/// Must be present for mapping, since PurchaseInvoiceDetailsMapper dereferences it without a
	/// null check.
	/// </summary>
	[DataMember(Name = "items", EmitDefaultValue = false)]
	public List<PurchaseInvoiceItemDto>? Items { get; set; }

	[DataMember(Name = "ProjectReference", EmitDefaultValue = false)]
	public string? ProjectReference { get; set; }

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
