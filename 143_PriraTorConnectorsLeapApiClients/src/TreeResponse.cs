/*
 * Holds only the type string of a tree response, and a null Type is left out when written.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TreeResponse {
        [DataMember(Name="type", EmitDefaultValue=false)]
        public string Type { get; set; }
    }
}
