/*
 * Describes one tax code, including an optional list of split entries that refer to tax codes by
 * Guid; serialization goes through the data-contract names, with null members omitted.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TaxCode {
        [DataMember(Name="RatePercent", EmitDefaultValue=false)]
        public double? RatePercent { get; set; }
        [DataMember(Name="GLTaxCode", EmitDefaultValue=false)]
        public string GLTaxCode { get; set; }
        /// <summary>
        /// A C# member cannot share its enclosing type's name, so the wire field TaxCode is held in
        /// _TaxCode, and the DataMember name restores the original key.
        /// </summary>
        [DataMember(Name="TaxCode", EmitDefaultValue=false)]
        public string _TaxCode { get; set; }
        [DataMember(Name="GLTaxCodeType", EmitDefaultValue=false)]
        public string GLTaxCodeType { get; set; }
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }
        [DataMember(Name="TaxCodeDescription", EmitDefaultValue=false)]
        public string TaxCodeDescription { get; set; }
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
        /// <summary>
        /// An empty list is still written as an empty array, since only null counts as the default
        /// and is skipped.
        /// </summary>
        [DataMember(Name="TaxCodeSplits", EmitDefaultValue=false)]
        public List<TaxCodeSplitLADS> TaxCodeSplits { get; set; }
        [DataMember(Name="IsGroupTaxCode", EmitDefaultValue=false)]
        public bool? IsGroupTaxCode { get; set; }
        [DataMember(Name="IsTaxCodeUsable", EmitDefaultValue=false)]
        public bool? IsTaxCodeUsable { get; set; }
        [DataMember(Name="FirmId", EmitDefaultValue=false)]
        public Guid? FirmId { get; set; }
        [DataMember(Name="TaxCodeId", EmitDefaultValue=false)]
        public Guid? TaxCodeId { get; set; }
    }
}
