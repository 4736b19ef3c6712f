/*
 * Carries the result of a trust account call: a numeric Code, a Message, the RowVersion and the
 * TrustAccountId. It has the same shape as TrustBankRecAdditionResponse except for that last Guid.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TrustAccountViewOnlyResponse {
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public int? Code { get; set; }
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
        [DataMember(Name="Message", EmitDefaultValue=false)]
        public string Message { get; set; }
        [DataMember(Name="TrustAccountId", EmitDefaultValue=false)]
        public Guid? TrustAccountId { get; set; }
    }
}
