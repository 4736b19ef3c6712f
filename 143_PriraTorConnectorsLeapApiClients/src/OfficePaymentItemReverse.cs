/*
 * Declares the data-contract model for one item inside OfficePaymentReverse.OfficePaymentItems,
 * carrying matter, amount, billing, tax code and tax-split values. It has no behaviour, and null
 * members are left out when serialized.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System;
    using System.Collections.Generic;

    [DataContract]
    public class OfficePaymentItemReverse
    {
        [DataMember(Name = "OfficePaymentItemGUID", EmitDefaultValue = false)]
        public Guid? OfficePaymentItemGUID { get; set; }

        [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
        public Guid? MatterGUID { get; set; }

        /// <summary>
        /// These amounts are named OfficePaymentAmount*, unlike AmountIncTax and its siblings in
        /// OfficePaymentItemInitialisation, so copying between the two classes cannot rely on
        /// matching names.
        /// </summary>
        [DataMember(Name = "OfficePaymentAmountIncTax", EmitDefaultValue = false)]
        public double? OfficePaymentAmountIncTax { get; set; }

        [DataMember(Name = "OfficePaymentAmountExTax", EmitDefaultValue = false)]
        public double? OfficePaymentAmountExTax { get; set; }

        [DataMember(Name = "OfficePaymentAmountTax", EmitDefaultValue = false)]
        public double? OfficePaymentAmountTax { get; set; }

        [DataMember(Name = "BillingDescription", EmitDefaultValue = false)]
        public string BillingDescription { get; set; }

        [DataMember(Name = "BillingMode", EmitDefaultValue = false)]
        public int? BillingMode { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        /// <summary>
        /// The wire key matches the property spelling exactly, so changing either one alone changes
        /// which key is read or written.
        /// </summary>
        [DataMember(Name = "OfficePaymentItemReverseeGUID", EmitDefaultValue = false)]
        public Guid? OfficePaymentItemReverseeGUID { get; set; }

        [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
        public Guid? TaxCodeGUID { get; set; }

        [DataMember(Name = "AnticipatedPaymentId", EmitDefaultValue = false)]
        public Guid? AnticipatedPaymentId { get; set; }

        /// <summary>
        /// Uses the same element type as OfficePaymentItemInitialisation. Assigning one list to the
        /// other shares the same instance, so a change made through one object shows in the other.
        /// </summary>
        [DataMember(Name = "OfficePaymentItemTaxSplits", EmitDefaultValue = false)]
        public List<OfficePaymentItemTaxSplitLADSO> OfficePaymentItemTaxSplits { get; set; }
    }
}
