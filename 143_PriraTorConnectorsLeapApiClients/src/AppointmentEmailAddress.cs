using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Not supported
    /// </summary>
    [DataContract]
    public class AppointmentEmailAddress {
        /// <summary>
        /// Not supported
        /// </summary>
        /// <value>Not supported</value>
        [DataMember(Name="calUid", EmitDefaultValue=false)]
        public string CalUid { get; set; }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <value>Not supported</value>
        [DataMember(Name="appointmentGuid", EmitDefaultValue=false)]
        public string AppointmentGuid { get; set; }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <value>Not supported</value>
        [DataMember(Name="address", EmitDefaultValue=false)]
        public string Address { get; set; }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <value>Not supported</value>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <value>Not supported</value>
        [DataMember(Name="staffId", EmitDefaultValue=false)]
        public string StaffId { get; set; }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <value>Not supported</value>
        [DataMember(Name="userId", EmitDefaultValue=false)]
        public string UserId { get; set; }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <value>Not supported</value>
        [DataMember(Name="sent", EmitDefaultValue=false)]
        public bool? Sent { get; set; }
    }
}
