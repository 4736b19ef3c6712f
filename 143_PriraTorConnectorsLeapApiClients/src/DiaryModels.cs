using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    // The diary task models that the connector (146) posts through LeapClient.TaskPostAsync (written for the build:
    // the generated models were not shipped; members are those the connector sets).

    /// <summary>A task of the diary, with its owner, assignees and the document it links to.</summary>
    [DataContract]
    public class DiaryTaskRequest
    {
        [DataMember(Name = "subject", EmitDefaultValue = false)]
        public string Subject { get; set; }

        [DataMember(Name = "status", EmitDefaultValue = false)]
        public string Status { get; set; }

        [DataMember(Name = "start", EmitDefaultValue = false)]
        public DateTimeOffset? Start { get; set; }

        [DataMember(Name = "due", EmitDefaultValue = false)]
        public DateTimeOffset? Due { get; set; }

        [DataMember(Name = "completed", EmitDefaultValue = false)]
        public DateTimeOffset? Completed { get; set; }

        [DataMember(Name = "matterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

        [DataMember(Name = "assignees", EmitDefaultValue = false)]
        public List<DiaryEmailAddress> Assignees { get; set; }

        [DataMember(Name = "owner", EmitDefaultValue = false)]
        public DiaryEmailAddress Owner { get; set; }

        [DataMember(Name = "document", EmitDefaultValue = false)]
        public DiaryDocumentInfo Document { get; set; }
    }

    /// <summary>A person of a diary entry, named by staff id or by email address.</summary>
    [DataContract]
    public class DiaryEmailAddress
    {
        [DataMember(Name = "staffId", EmitDefaultValue = false)]
        public string StaffId { get; set; }

        [DataMember(Name = "address", EmitDefaultValue = false)]
        public string Address { get; set; }
    }

    /// <summary>The document a diary entry links to.</summary>
    [DataContract]
    public class DiaryDocumentInfo
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public Guid Id { get; set; }
    }

    /// <summary>
    /// A new document of a matter (written for the build: the generated model was not shipped; the connector (146)
    /// fills it from the upload fields and LeapClient.DocumentsPostAsync sends it with the file).
    /// </summary>
    [DataContract]
    public class DocumentCreate
    {
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum DocTypeIdEnum
        {
            [EnumMember(Value = "1")]
            _1 = 1,

            [EnumMember(Value = "email")]
            Email = 2,
        }

        [DataMember(Name = "docTypeId", EmitDefaultValue = false)]
        public DocTypeIdEnum DocTypeId { get; set; }

        [DataMember(Name = "matterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

        [DataMember(Name = "docName", EmitDefaultValue = false)]
        public string DocName { get; set; }

        [DataMember(Name = "fileType", EmitDefaultValue = false)]
        public string FileType { get; set; }

        [DataMember(Name = "staffInitials", EmitDefaultValue = false)]
        public string StaffInitials { get; set; }

        [DataMember(Name = "deleteCode", EmitDefaultValue = true)]
        public int DeleteCode { get; set; }

        [DataMember(Name = "createdDate", EmitDefaultValue = false)]
        public DateTimeOffset? CreatedDate { get; set; }
    }
}
