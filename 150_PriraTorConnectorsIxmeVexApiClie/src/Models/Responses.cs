namespace PriraTor.Connectors.IxmeVex.ApiClients.Models
{
    /// <summary>The reply of AccountsMatterDetail (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseAccountsMatterDetail : ResponseBase<AccountsMatter>
    {
        [System.Runtime.Serialization.DataMember(Name = "accountsMatterDetail", EmitDefaultValue = false)]
        public override AccountsMatter Data { get; set; }
    }

    /// <summary>The reply of Categories (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseCategories : ResponseBase<List<MatterCategory>>
    {
        [System.Runtime.Serialization.DataMember(Name = "categories", EmitDefaultValue = false)]
        public override List<MatterCategory> Data { get; set; }
    }

    /// <summary>The reply of ClientDetail (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseClientDetail : ResponseBase<ClientData>
    {
        [System.Runtime.Serialization.DataMember(Name = "clientDetail", EmitDefaultValue = false)]
        public override ClientData Data { get; set; }
    }

    /// <summary>The reply of Clients (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseClients : ResponseBase<SearchList<ClientData>>
    {
        [System.Runtime.Serialization.DataMember(Name = "clients", EmitDefaultValue = false)]
        public override SearchList<ClientData> Data { get; set; }
    }

    /// <summary>The reply of Comments (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseComments : ResponseBase<List<CommentData>>
    {
        [System.Runtime.Serialization.DataMember(Name = "comments", EmitDefaultValue = false)]
        public override List<CommentData> Data { get; set; }
    }

    /// <summary>The reply of Discussions (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseDiscussions : ResponseBase<List<DiscussionData>>
    {
        [System.Runtime.Serialization.DataMember(Name = "discussions", EmitDefaultValue = false)]
        public override List<DiscussionData> Data { get; set; }
    }

    /// <summary>The reply of Documents (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseDocuments : ResponseBase<SearchList<DocumentData>>
    {
        [System.Runtime.Serialization.DataMember(Name = "documents", EmitDefaultValue = false)]
        public override SearchList<DocumentData> Data { get; set; }
    }

    /// <summary>The reply of Employees (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseEmployees : ResponseBase<SearchList<EmployeeBasicData>>
    {
        [System.Runtime.Serialization.DataMember(Name = "employees", EmitDefaultValue = false)]
        public override SearchList<EmployeeBasicData> Data { get; set; }
    }

    /// <summary>The reply of Entities (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseEntities : ResponseBase<SearchList<EntityData>>
    {
        [System.Runtime.Serialization.DataMember(Name = "entities", EmitDefaultValue = false)]
        public override SearchList<EntityData> Data { get; set; }
    }

    /// <summary>The reply of EntityDetail (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseEntityDetail : ResponseBase<EntityData>
    {
        [System.Runtime.Serialization.DataMember(Name = "entityDetail", EmitDefaultValue = false)]
        public override EntityData Data { get; set; }
    }

    /// <summary>The reply of Invoices (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseInvoices : ResponseBase<SearchList<InvoiceBasicData>>
    {
        [System.Runtime.Serialization.DataMember(Name = "invoices", EmitDefaultValue = false)]
        public override SearchList<InvoiceBasicData> Data { get; set; }
    }

    /// <summary>The reply of MatterDetail (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseMatterDetail : ResponseBase<MatterData>
    {
        [System.Runtime.Serialization.DataMember(Name = "matterDetail", EmitDefaultValue = false)]
        public override MatterData Data { get; set; }
    }

    /// <summary>The reply of Matters (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseMatters : ResponseBase<SearchList<MatterBasicData>>
    {
        [System.Runtime.Serialization.DataMember(Name = "matters", EmitDefaultValue = false)]
        public override SearchList<MatterBasicData> Data { get; set; }
    }

    /// <summary>The reply of NewComment (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseNewComment : ResponseBase<CommentResult>
    {
        [System.Runtime.Serialization.DataMember(Name = "newComment", EmitDefaultValue = false)]
        public override CommentResult Data { get; set; }
    }

    /// <summary>The reply of NewDocument (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseNewDocument : ResponseBase<DocumentData>
    {
        [System.Runtime.Serialization.DataMember(Name = "newDocument", EmitDefaultValue = false)]
        public override DocumentData Data { get; set; }
    }

    /// <summary>The reply of NewWorkitem (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseNewWorkitem : ResponseBase<WorkitemData>
    {
        [System.Runtime.Serialization.DataMember(Name = "newWorkitem", EmitDefaultValue = false)]
        public override WorkitemData Data { get; set; }
    }

    /// <summary>The reply of TaskTypes (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseTaskTypes : ResponseBase<List<TaskTypeData>>
    {
        [System.Runtime.Serialization.DataMember(Name = "taskTypes", EmitDefaultValue = false)]
        public override List<TaskTypeData> Data { get; set; }
    }

    /// <summary>The reply of WorkitemDetail (written for the build: the generated reply type was not shipped).</summary>
    [System.Runtime.Serialization.DataContract()]
    public class ResponseWorkitemDetail : ResponseBase<WorkitemData>
    {
        [System.Runtime.Serialization.DataMember(Name = "workitemDetail", EmitDefaultValue = false)]
        public override WorkitemData Data { get; set; }
    }

}
