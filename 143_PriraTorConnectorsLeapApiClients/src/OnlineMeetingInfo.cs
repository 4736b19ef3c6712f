using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Member names here are camelCase, unlike the PascalCase names of the receipt models, so
    /// renaming a DataMember breaks matching with the service.
    /// </summary>
    [DataContract]
    public class OnlineMeetingInfo
    {
        /// <summary>
        /// Gets or Sets MeetingId
        /// </summary>
        [DataMember(Name = "meetingId", EmitDefaultValue = false)]
        public string MeetingId { get; set; }

        /// <summary>
        /// Gets or Sets ProviderMeetingId
        /// </summary>
        [DataMember(Name = "providerMeetingId", EmitDefaultValue = false)]
        public string ProviderMeetingId { get; set; }

        /// <summary>
        /// Gets or Sets Provider
        /// </summary>
        [DataMember(Name = "provider", EmitDefaultValue = false)]
        public string Provider { get; set; }
    }
}
