/*
 * Declares the data-contract model for an office payment reversal: payment header fields, a
 * PaymentTypeDetail and a list of OfficePaymentItemReverse items. It holds data only. Nested
 * objects and lists are serialized through their own DataContract members, and any null member is
 * omitted.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System;
    using System.Collections.Generic;

    [DataContract]
    public class OfficePaymentReverse
    {
        [DataMember(Name = "OfficePaymentGUID", EmitDefaultValue = false)]
        public Guid? OfficePaymentGUID { get; set; }

        [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
        public Guid? BankAccountGUID { get; set; }

        [DataMember(Name = "PaymentTypeGUID", EmitDefaultValue = false)]
        public Guid? PaymentTypeGUID { get; set; }

        /// <summary>
        /// Typed as DateTime?, unlike the string dates in OfficeReceipt and
        /// OfficePaymentItemInitialisation, so its text form comes from the serializer rather than
        /// from the caller.
        /// </summary>
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        [DataMember(Name = "PaymentNumber", EmitDefaultValue = false)]
        public string PaymentNumber { get; set; }

        [DataMember(Name = "PayToAddressee", EmitDefaultValue = false)]
        public string PayToAddressee { get; set; }

        [DataMember(Name = "PaymentTypeName", EmitDefaultValue = false)]
        public string PaymentTypeName { get; set; }

        [DataMember(Name = "PaymentTypeId", EmitDefaultValue = false)]
        public int? PaymentTypeId { get; set; }

        /// <summary>
        /// Declared bool? here but int? in OfficeReceipt, so values moved between the two classes
        /// need an explicit conversion.
        /// </summary>
        [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
        public bool? ReversedOrReversal { get; set; }

        [DataMember(Name = "PaymentProcessed", EmitDefaultValue = false)]
        public bool? PaymentProcessed { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        /// <summary>
        /// Also bool? here while OfficeReceipt declares AutoNumber as int?.
        /// </summary>
        [DataMember(Name = "AutoNumber", EmitDefaultValue = false)]
        public bool? AutoNumber { get; set; }

        [DataMember(Name = "ReverseeGUID", EmitDefaultValue = false)]
        public Guid? ReverseeGUID { get; set; }

        [DataMember(Name = "Void", EmitDefaultValue = false)]
        public bool? Void { get; set; }

        [DataMember(Name = "PaymentTypeDetails", EmitDefaultValue = false)]
        public PaymentTypeDetail PaymentTypeDetails { get; set; }

        /// <summary>
        /// Item-level matter and amount values travel inside this list; a null list is omitted,
        /// while an empty list is written as empty.
        /// </summary>
        [DataMember(Name = "OfficePaymentItems", EmitDefaultValue = false)]
        public List<OfficePaymentItemReverse> OfficePaymentItems { get; set; }

        /// <summary>
        /// Elements are int?, so the list can carry null entries; EmitDefaultValue applies to the
        /// list property, not to each element.
        /// </summary>
        [DataMember(Name = "WarningAcknowledgments", EmitDefaultValue = false)]
        public List<int?> WarningAcknowledgments { get; set; }

        [DataMember(Name = "PayToName", EmitDefaultValue = false)]
        public string PayToName { get; set; }
    }
}
