using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Accounting adjustment. The amounts are double?, so the three amount fields are not
    /// guaranteed to sum exactly after rounding.
    /// </summary>
    [DataContract]
    public class Adjustment
    {

        /// <summary>
        /// Gets or Sets TransactionDate
        /// </summary>
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// Gets or Sets Memo
        /// </summary>
        [DataMember(Name = "Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }

        /// <summary>
        /// Gets or Sets AmountIncTax
        /// </summary>
        [DataMember(Name = "AmountIncTax", EmitDefaultValue = false)]
        public double? AmountIncTax { get; set; }

        /// <summary>
        /// Gets or Sets AmountExTax
        /// </summary>
        [DataMember(Name = "AmountExTax", EmitDefaultValue = false)]
        public double? AmountExTax { get; set; }

        /// <summary>
        /// Gets or Sets AmountTax
        /// </summary>
        [DataMember(Name = "AmountTax", EmitDefaultValue = false)]
        public double? AmountTax { get; set; }

        /// <summary>
        /// Gets or Sets AdjustmentGUID
        /// </summary>
        [DataMember(Name = "AdjustmentGUID", EmitDefaultValue = false)]
        public Guid? AdjustmentGUID { get; set; }

        /// <summary>
        /// Gets or Sets ReversedOrReversal
        /// </summary>
        [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
        public bool? ReversedOrReversal { get; set; }

        /// <summary>
        /// Gets or Sets BalanceDue
        /// </summary>
        [DataMember(Name = "BalanceDue", EmitDefaultValue = false)]
        public double? BalanceDue { get; set; }

    }
}
