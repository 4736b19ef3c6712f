using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Represents a fee
    /// </summary>
    [DataContract]
    public class Fee
    {
        /// <summary>
        /// Invoice Item ID
        /// </summary>
        [DataMember(Name = "InvoiceItemGUID", EmitDefaultValue = false)]
        public Guid? InvoiceItemGUID { get; set; }

        /// <summary>
        /// Fee ID
        /// </summary>
        [DataMember(Name = "FeeGUID", EmitDefaultValue = false)]
        public Guid? FeeGUID { get; set; }

        /// <summary>
        /// Tax code ID
        /// </summary>
        [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
        public Guid? TaxCodeGUID { get; set; }

        /// <summary>
        /// The amount excluding tax
        /// </summary>
        [DataMember(Name = "AmountExTax", EmitDefaultValue = false)]
        public double? AmountExTax { get; set; }

        /// <summary>
        /// The amount including tax
        /// </summary>
        [DataMember(Name = "AmountIncTax", EmitDefaultValue = false)]
        public double? AmountIncTax { get; set; }

        /// <summary>
        /// The tax amount
        /// </summary>
        [DataMember(Name = "AmountTax", EmitDefaultValue = false)]
        public double? AmountTax { get; set; }

        /// <summary>
        /// Row versioning ID
        /// </summary>
        [DataMember(Name = "RowVers", EmitDefaultValue = false)]
        public long? RowVers { get; set; }

        /// <summary>
        /// Staff ID
        /// </summary>
        [DataMember(Name = "StaffGUID", EmitDefaultValue = false)]
        public Guid? StaffGUID { get; set; }

        /// <summary>
        /// Split details
        /// </summary>
        [DataMember(Name = "TaxSplits", EmitDefaultValue = false)]
        public List<InvoiceItemsTaxSplitLADSO> TaxSplits { get; set; }

    }
}
