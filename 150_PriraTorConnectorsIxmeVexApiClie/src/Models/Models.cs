namespace PriraTor.Connectors.IxmeVex.ApiClients.Models
{
    /// <summary>AccountsMatter (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class AccountsMatter
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public System.Guid? Id { get; set; }
    }

    /// <summary>ClientData (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ClientData
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public System.Guid? Id { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "clientNumber", EmitDefaultValue = false)]
        public string ClientNumber { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    /// <summary>ClientDataRequest (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ClientDataRequest
    {
        [System.Runtime.Serialization.DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    /// <summary>MatterData (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class MatterData
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public System.Guid? Id { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "properties", EmitDefaultValue = false)]
        public System.Collections.Generic.Dictionary<string, object> Properties { get; set; }
    }

    /// <summary>MatterDataRequest (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class MatterDataRequest
    {
        [System.Runtime.Serialization.DataMember(Name = "properties", EmitDefaultValue = false)]
        public System.Collections.Generic.Dictionary<string, object> Properties { get; set; }
    }

    /// <summary>MatterCategory (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class MatterCategory
    {
        [System.Runtime.Serialization.DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    /// <summary>MatterBasicData (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class MatterBasicData
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public System.Guid? Id { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "matterNumber", EmitDefaultValue = false)]
        public string MatterNumber { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "clientName", EmitDefaultValue = false)]
        public string ClientName { get; set; }
    }

    /// <summary>DocumentData (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class DocumentData
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public System.Guid? Id { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "containerId", EmitDefaultValue = false)]
        public System.Guid? ContainerId { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "folderPath", EmitDefaultValue = false)]
        public string FolderPath { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "extension", EmitDefaultValue = false)]
        public string Extension { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "labels", EmitDefaultValue = false)]
        public System.Collections.Generic.IEnumerable<string> Labels { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "properties", EmitDefaultValue = false)]
        public System.Collections.Generic.Dictionary<string, string> Properties { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "notes", EmitDefaultValue = false)]
        public System.Collections.Generic.IEnumerable<CloudDocumentNoteData> Notes { get; set; }
    }

    /// <summary>CloudDocumentNoteData (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class CloudDocumentNoteData
    {
        [System.Runtime.Serialization.DataMember(Name = "title", EmitDefaultValue = false)]
        public string Title { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "contents", EmitDefaultValue = false)]
        public string Contents { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "dateOfNote", EmitDefaultValue = false)]
        public System.DateTime? DateOfNote { get; set; }
    }

    /// <summary>EntityData (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class EntityData
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public System.Guid? Id { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    /// <summary>EntityDataRequest (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class EntityDataRequest
    {
        [System.Runtime.Serialization.DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    /// <summary>EmployeeBasicData (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class EmployeeBasicData
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public System.Guid? Id { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "userName", EmitDefaultValue = false)]
        public string UserName { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    /// <summary>InvoiceBasicData (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class InvoiceBasicData
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public System.Guid? Id { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "matterId", EmitDefaultValue = false)]
        public System.Guid? MatterId { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "invoiceNumber", EmitDefaultValue = false)]
        public string InvoiceNumber { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "invoiceDate", EmitDefaultValue = false)]
        public System.DateTime? InvoiceDate { get; set; }
    }

    /// <summary>CommentData (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class CommentData
    {
        [System.Runtime.Serialization.DataMember(Name = "discussionId", EmitDefaultValue = false)]
        public System.Guid? DiscussionId { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "text", EmitDefaultValue = false)]
        public string Text { get; set; }
    }

    /// <summary>CommentResult (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class CommentResult
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public System.Guid? Id { get; set; }
    }

    /// <summary>DiscussionData (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class DiscussionData
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public System.Guid? Id { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "subjectId", EmitDefaultValue = false)]
        public System.Guid? SubjectId { get; set; }
    }

    /// <summary>FileContent (written for the build from its callers: the generated model was not shipped; it holds the members the client and connector use).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class FileContent
    {
        [System.Runtime.Serialization.DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
    }

}
