/*
 * Describes one line of a purchase invoice detail response, copied field by field into
 * PurchaseInvoiceItem. The first ten keys are lowercase snake_case and the last five PascalCase,
 * so each DataMember Name must be kept exactly as written.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

[DataContract]
internal sealed class PurchaseInvoiceItemDto
{
	[DataMember(Name = "item_id", EmitDefaultValue = false)]
	public string? ItemId { get; set; }

	[DataMember(Name = "description", EmitDefaultValue = false)]
	public string? Description { get; set; }

	/// <summary>
	/// Quantity, prices and amounts are decimals that stay 0 when absent; no check ties Amount to
	/// Quantity times UnitPrice.
	/// </summary>
	[DataMember(Name = "quantity", EmitDefaultValue = false)]
	public decimal Quantity { get; set; }

	[DataMember(Name = "unit_price", EmitDefaultValue = false)]
	public decimal UnitPrice { get; set; }

	[DataMember(Name = "amount", EmitDefaultValue = false)]
	public decimal Amount { get; set; }

	[DataMember(Name = "tax_amount", EmitDefaultValue = false)]
	public decimal TaxAmount { get; set; }

	/// <summary>
	/// Nullable, so an absent tax_per stays null rather than 0 and is passed on as null by the
	/// mapper.
	/// </summary>
	[DataMember(Name = "tax_per", EmitDefaultValue = false)]
	public int? TaxPer { get; set; }

	[DataMember(Name = "name", EmitDefaultValue = false)]
	public string? Name { get; set; }

	[DataMember(Name = "tax_code", EmitDefaultValue = false)]
	public string? TaxCode { get; set; }

	[DataMember(Name = "line_id", EmitDefaultValue = false)]
	public string? LineId { get; set; }

	[DataMember(Name = "UnitCode", EmitDefaultValue = false)]
	public string? UnitCode { get; set; }

	[DataMember(Name = "OrderLineReference", EmitDefaultValue = false)]
	public string? OrderLineReference { get; set; }

	[DataMember(Name = "BuyersItemIdentification", EmitDefaultValue = false)]
	public string? BuyersItemIdentification { get; set; }

	[DataMember(Name = "SellersItemIdentification", EmitDefaultValue = false)]
	public string? SellersItemIdentification { get; set; }

	[DataMember(Name = "StandardItemIdentification", EmitDefaultValue = false)]
	public string? StandardItemIdentification { get; set; }
}
