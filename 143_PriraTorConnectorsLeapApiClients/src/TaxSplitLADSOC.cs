/*
 * Wraps a single SplitLADSOC under the lowercase key split; a null Split is omitted when written.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TaxSplitLADSOC {
        [DataMember(Name="split", EmitDefaultValue=false)]
        public SplitLADSOC Split { get; set; }
    }
}
