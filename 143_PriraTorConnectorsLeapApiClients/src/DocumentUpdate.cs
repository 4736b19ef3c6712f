using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Represents a document update
    /// </summary>
    [DataContract]
    public class DocumentUpdate
    {
        /// <summary>
        /// Document type
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum DocTypeIdEnum
        {
            ///<summary>Document</summary>
            [EnumMember(Value = "document")]
            Document = 1,
            ///<summary>Comment</summary>
            [EnumMember(Value = "comment")]
            Comment = 2,
            ///<summary>Voice File</summary>
            [EnumMember(Value = "voiceFile")]
            VoiceFile = 3,
        }

        /// <summary>
        /// Document type - mandatory value
        /// </summary>
        [DataMember(Name = "docTypeId", EmitDefaultValue = false)]
        public DocTypeIdEnum DocTypeId { get; set; }

        /// <summary>
        /// Document ID - mandatory value
        /// </summary>
        [DataMember(Name = "documentId", EmitDefaultValue = false)]
        public Guid? DocumentId { get; set; }

        /// <summary>
        /// Matter ID
        /// </summary>
        [DataMember(Name = "matterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

        /// <summary>
        /// Document name
        /// </summary>
        [DataMember(Name = "docName", EmitDefaultValue = false)]
        public string DocName { get; set; }

        /// <summary>
        /// File type (mandatory value)
        /// </summary>
        [DataMember(Name = "fileType", EmitDefaultValue = false)]
        public string FileType { get; set; }

        /// <summary>
        /// Staff initials of whoever created the template
        /// </summary>
        [DataMember(Name = "staffInitials", EmitDefaultValue = false)]
        public string StaffInitials { get; set; }

        /// <summary>
        /// Flags whether the document has been deleted
        /// </summary>
        [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
        public int? DeleteCode { get; set; }

        /// <summary>
        /// Date created
        /// </summary>
        [DataMember(Name = "createdDate", EmitDefaultValue = false)]
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// List of attachments
        /// </summary>
        [DataMember(Name = "attachments", EmitDefaultValue = false)]
        public List<DocumentAttachment> Attachments { get; set; }
    }
}
