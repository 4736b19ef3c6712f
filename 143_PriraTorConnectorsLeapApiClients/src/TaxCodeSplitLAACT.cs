/*
 * Pairs a tax code Guid with a sequence number; it has the same shape as TaxCodeSplitLADS but is a
 * separate type, so the two cannot be assigned to each other.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TaxCodeSplitLAACT {
        [DataMember(Name="TaxCodeGUID", EmitDefaultValue=false)]
        public Guid? TaxCodeGUID { get; set; }
        [DataMember(Name="Sequence", EmitDefaultValue=false)]
        public int? Sequence { get; set; }
    }
}
