/*
 * Builds the body of a trust payment request as a data contract, with a header for the payment and
 * a list of CreateTrustPaymentItem lines nested under TrustPaymentItems. An optional
 * CreateTrustPaymentSecurityOverride object can be attached as SecurityOverride. All members are
 * nullable and left out of the output when null, so only the fields a caller sets are sent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CreateTrustPayment
    {
        [DataMember(Name = "TrustPaymentGUID", EmitDefaultValue = false)]
        public Guid? TrustPaymentGUID { get; set; }

        [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
        public Guid? BankAccountGUID { get; set; }

        [DataMember(Name = "PaymentNumber", EmitDefaultValue = false)]
        public string PaymentNumber { get; set; }

        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        [DataMember(Name = "EntryDate", EmitDefaultValue = false)]
        public DateTime? EntryDate { get; set; }

        [DataMember(Name = "PayToAddressee", EmitDefaultValue = false)]
        public string PayToAddressee { get; set; }

        [DataMember(Name = "PaymentTypeName", EmitDefaultValue = false)]
        public string PaymentTypeName { get; set; }

        /// <summary>
        /// The wire name here is PaymentTypeDetails, plural, unlike PaymentTypeDetail in
        /// CreateTransitRegisterTransaction, though both hold a PaymentTypeDetail.
        /// </summary>
        [DataMember(Name = "PaymentTypeDetails", EmitDefaultValue = false)]
        public PaymentTypeDetail PaymentTypeDetails { get; set; }

        [DataMember(Name = "PaymentTypeId", EmitDefaultValue = false)]
        public int? PaymentTypeId { get; set; }

        [DataMember(Name = "PaymentTypeGUID", EmitDefaultValue = false)]
        public Guid? PaymentTypeGUID { get; set; }

        [DataMember(Name = "AutoNumber", EmitDefaultValue = false)]
        public int? AutoNumber { get; set; }

        [DataMember(Name = "PaymentProcessed", EmitDefaultValue = false)]
        public int? PaymentProcessed { get; set; }

        /// <summary>
        /// RowVersion is a long?, so a value of 0 is still emitted, since only null counts as the
        /// default for a nullable.
        /// </summary>
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        [DataMember(Name = "Reconciled", EmitDefaultValue = false)]
        public int? Reconciled { get; set; }

        /// <summary>
        /// Setting Void to false sends false; leaving it null sends nothing.
        /// </summary>
        [DataMember(Name = "Void", EmitDefaultValue = false)]
        public bool? Void { get; set; }

        [DataMember(Name = "OfficeReceiptGUID", EmitDefaultValue = false)]
        public Guid? OfficeReceiptGUID { get; set; }

        [DataMember(Name = "TrustPaymentItems", EmitDefaultValue = false)]
        public List<CreateTrustPaymentItem> TrustPaymentItems { get; set; }

        [DataMember(Name = "WarningAcknowledgments", EmitDefaultValue = false)]
        public List<int?> WarningAcknowledgments { get; set; }

        /// <summary>
        /// When null the whole nested object is omitted; when set, its own null members are omitted
        /// in turn.
        /// </summary>
        [DataMember(Name = "SecurityOverride", EmitDefaultValue = false)]
        public CreateTrustPaymentSecurityOverride SecurityOverride { get; set; }

        [DataMember(Name = "PayToName", EmitDefaultValue = false)]
        public string PayToName { get; set; }
    }
}
