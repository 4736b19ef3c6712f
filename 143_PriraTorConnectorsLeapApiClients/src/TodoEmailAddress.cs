using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TodoEmailAddress {
        [DataMember(Name="todoGuid", EmitDefaultValue=false)]
        public string TodoGuid { get; set; }
        [DataMember(Name="address", EmitDefaultValue=false)]
        public string Address { get; set; }
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }
        [DataMember(Name="staffId", EmitDefaultValue=false)]
        public string StaffId { get; set; }
        [DataMember(Name="userId", EmitDefaultValue=false)]
        public string UserId { get; set; }
        /// <summary>
        /// A false Sent is still written, since only null counts as the default for bool?.
        /// </summary>
        [DataMember(Name="sent", EmitDefaultValue=false)]
        public bool? Sent { get; set; }
    }
}
