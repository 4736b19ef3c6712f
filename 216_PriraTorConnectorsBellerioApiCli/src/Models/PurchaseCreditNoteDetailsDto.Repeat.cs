/*
 * Holds one credit note in full as returned by the single-item endpoint, with JSON keys taken from
 * the DataMember names, which Newtonsoft.Json honours for a DataContract type. Only members marked
 * DataMember take part. EmitDefaultValue = false drops null or zero values if an instance is
 * serialised.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models
{
    [DataContract]
    internal sealed class PurchaseCreditNoteDetailsDto
    {
        /// <summary>
        /// Id is filled from the key invoice_id, not from a key named Id.
        /// </summary>
        [DataMember(Name = "invoice_id", EmitDefaultValue = false)]
        public string Id { get; set; } = null!;

        /// <summary>
        /// The non-nullable strings start as null! and stay null whenever the response lacks their
        /// key, so the declared type does not guarantee a value.
        /// </summary>
        [DataMember(Name = "CreditNoteNumber", EmitDefaultValue = false)]
        public string CreditNoteNumber { get; set; } = null!;

        [DataMember(Name = "OrderReference", EmitDefaultValue = false)]
        public string? OrderReference { get; set; } = null!;

        [DataMember(Name = "CustomerNZBN", EmitDefaultValue = false)]
        public string CustomerNZBN { get; set; } = null!;

        [DataMember(Name = "SupplierNZBN", EmitDefaultValue = false)]
        public string SupplierNZBN { get; set; } = null!;

        [DataMember(Name = "CustomerName", EmitDefaultValue = false)]
        public string CustomerName { get; set; } = null!;

        [DataMember(Name = "SupplierName", EmitDefaultValue = false)]
        public string SupplierName { get; set; } = null!;

        [DataMember(Name = "CustomerEmail", EmitDefaultValue = false)]
        public string CustomerEmail { get; set; } = null!;

        [DataMember(Name = "SupplierEmail", EmitDefaultValue = false)]
        public string SupplierEmail { get; set; } = null!;

        [DataMember(Name = "IssueDate", EmitDefaultValue = false)]
        public string IssueDate { get; set; } = null!;

        /// <summary>
        /// Missing amounts read as 0 rather than null, so an absent Amount cannot be told apart
        /// from a zero one.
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
        /// The list comes from the singular key Attachment and stays null when that key is absent.
        /// </summary>
        [DataMember(Name = "Attachment", EmitDefaultValue = false)]
        public List<AttachmentDto>? Attachments { get; set; }

        /// <summary>
        /// Each element is parsed as a PurchaseCreditNoteItemDto; a missing items key leaves the
        /// property null.
        /// </summary>
        [DataMember(Name = "items", EmitDefaultValue = false)]
        public List<PurchaseCreditNoteItemDto> Items { get; set; }

        [DataMember(Name = "Note", EmitDefaultValue = false)]
        public string? Note { get; set; }

        [DataMember(Name = "CurrencyCode", EmitDefaultValue = false)]
        public string? CurrencyCode { get; set; }

        [DataMember(Name = "CountryCode", EmitDefaultValue = false)]
        public string CountryCode { get; set; } = null!;

        [DataMember(Name = "BuyerReference", EmitDefaultValue = false)]
        public string? BuyerReference { get; set; }

        [DataMember(Name = "ContractDocumentReference", EmitDefaultValue = false)]
        public string? ContractDocumentReference { get; set; }

        [DataMember(Name = "OriginatorDocumentReference", EmitDefaultValue = false)]
        public string? OriginatorDocumentReference { get; set; }
    }
}
