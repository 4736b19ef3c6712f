using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// CostAgreementJson
    /// </summary>
    [DataContract]
    public class CostAgreementJson {
        /// <summary>
        /// Gets or Sets Required
        /// </summary>
        [DataMember(Name="required", EmitDefaultValue=false)]
        public bool? Required { get; set; }
        /// <summary>
        /// Gets or Sets ReceivedDate
        /// </summary>
        [DataMember(Name="receivedDate", EmitDefaultValue=false)]
        public string ReceivedDate { get; set; }
    }

}
