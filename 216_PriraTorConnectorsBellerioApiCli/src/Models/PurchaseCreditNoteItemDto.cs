/*
 * Holds one credit-note line as read by Newtonsoft.Json under its DataMember keys, which mix
 * snake_case and PascalCase. It reaches callers as an element of
 * PurchaseCreditNoteDetailsDto.Items.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models
{
    [DataContract]
    internal sealed class PurchaseCreditNoteItemDto
    {
        [DataMember(Name = "item_id", EmitDefaultValue = false)]
        public string? ItemId { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; } = null!;

        /// <summary>
        /// Quantity, UnitPrice, Amount and TaxAmount are decimals that read as 0 when absent;
        /// nothing here checks that they agree with each other.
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
        /// TaxPer is nullable, so an absent tax_per stays null and remains distinct from an
        /// explicit 0; if serialised, a null is omitted.
        /// </summary>
        [DataMember(Name = "tax_per", EmitDefaultValue = false)]
        public int? TaxPer { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; } = null!;

        [DataMember(Name = "tax_code", EmitDefaultValue = false)]
        public string? TaxCode { get; set; }

        /// <summary>
        /// LineId and Name are declared non-nullable but start as null! and remain null when their
        /// keys are missing.
        /// </summary>
        [DataMember(Name = "line_id", EmitDefaultValue = false)]
        public string LineId { get; set; } = null!;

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
}
