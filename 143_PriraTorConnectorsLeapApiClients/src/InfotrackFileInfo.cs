/*
 * Pairs a web address and a network path for one file as two optional strings, each left out when
 * null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    [DataContract]
    public class InfotrackFileInfo {
        [DataMember(Name="url", EmitDefaultValue=false)]
        public string Url { get; set; }
        [DataMember(Name="uncPath", EmitDefaultValue=false)]
        public string UncPath { get; set; }
    }
}
