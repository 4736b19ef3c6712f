using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Tax code record. Deleted is an integer here while related models use bool; the types mirror
    /// each payload and must not be unified.
    /// </summary>
    [DataContract]
    public class AccTaxCodeLADSA
    {

        /// <summary>
        /// Gets or Sets TaxCodeGuid
        /// </summary>
        [DataMember(Name = "TaxCodeGuid", EmitDefaultValue = false)]
        public Guid? TaxCodeGuid { get; set; }

        /// <summary>
        /// Gets or Sets TaxCode
        /// </summary>
        [DataMember(Name = "TaxCode", EmitDefaultValue = false)]
        public string TaxCode { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name = "Description", EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets RowVersion
        /// </summary>
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        /// <summary>
        /// Gets or Sets Deleted
        /// </summary>
        [DataMember(Name = "Deleted", EmitDefaultValue = false)]
        public int? Deleted { get; set; }

        /// <summary>
        /// Gets or Sets RatePercent
        /// </summary>
        [DataMember(Name = "RatePercent", EmitDefaultValue = false)]
        public double? RatePercent { get; set; }

        /// <summary>
        /// Gets or Sets GLTaxCode
        /// </summary>
        [DataMember(Name = "GLTaxCode", EmitDefaultValue = false)]
        public string GLTaxCode { get; set; }

        /// <summary>
        /// Gets or Sets TaxCodeSplits
        /// </summary>
        [DataMember(Name = "TaxCodeSplits", EmitDefaultValue = false)]
        public List<TaxCodeSplitLADS> TaxCodeSplits { get; set; }

        /// <summary>
        /// Gets or Sets IsGroupTaxCode
        /// </summary>
        [DataMember(Name = "IsGroupTaxCode", EmitDefaultValue = false)]
        public bool? IsGroupTaxCode { get; set; }

        /// <summary>
        /// Gets or Sets IsTaxCodeUsable
        /// </summary>
        [DataMember(Name = "IsTaxCodeUsable", EmitDefaultValue = false)]
        public bool? IsTaxCodeUsable { get; set; }

    }
}
