/*
 * Carries the response to a trust bank rec addition, with Code, Message and RowVersion as in
 * TrustAccountViewOnlyResponse, plus the Guid of the added entry in AdditionGUID.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TrustBankRecAdditionResponse {
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public int? Code { get; set; }
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
        [DataMember(Name="Message", EmitDefaultValue=false)]
        public string Message { get; set; }
        [DataMember(Name="AdditionGUID", EmitDefaultValue=false)]
        public Guid? AdditionGUID { get; set; }
    }
}
