/*
 * Pairs a tax code Guid with a sequence number; TaxCode.TaxCodeSplits holds a list of this type,
 * not of TaxCodeSplitLAACT.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TaxCodeSplitLADS {
        [DataMember(Name="TaxCodeGUID", EmitDefaultValue=false)]
        public Guid? TaxCodeGUID { get; set; }
        [DataMember(Name="Sequence", EmitDefaultValue=false)]
        public int? Sequence { get; set; }
    }
}
