using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Represents association between supporting attachment and the containing matter
    /// </summary>
    [DataContract]
    public class AttachmentEntryJson {
        /// <summary>
        /// The name of the supporting attachment
        /// </summary>
        /// <value>The name of the supporting attachment</value>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// The id of the SupportingRepositoryTable record
        /// </summary>
        /// <value>The id of the SupportingRepositoryTable record</value>
        [DataMember(Name="attachmentId", EmitDefaultValue=false)]
        public string AttachmentId { get; set; }

        /// <summary>
        /// Used when updating only. 1 = Remove from list of attachments, and move to &#x27;Deleted Attachments&#x27; category. 2 = Delete associated document and SupportingRepositoryTable record permanently.
        /// </summary>
        /// <value>Used when updating only. 1 = Remove from list of attachments, and move to &#x27;Deleted Attachments&#x27; category. 2 = Delete associated document and SupportingRepositoryTable record permanently.</value>
        [DataMember(Name="deleteCode", EmitDefaultValue=false)]
        public int? DeleteCode { get; set; }

    }
}
