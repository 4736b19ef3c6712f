// Written for the build: the models of the integration-services client that its generated file
// (PriraTorIntegrationServices.cs, enums only) names and that was not shipped. Each type holds the members
// that the web-app parts call (064 integration abstractions, 056 indexing, 065 BRILELIN); the enum values follow the
// wire names used by the shipped enums beside them.
using System;
using System.Collections.Generic;

namespace PriraTor.IntegrationServices.Client
{
    /// <summary>
    /// Possible statuses of a request to an integration.
    /// </summary>
    public enum StatusCode
    {
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
        // The names the administration API's login check (016) gives the first two outcomes.
        Success = SUCCESS,
        Unauthorized = UNAUTHORISED,
        // The web app's integration lookup (089) name.
        Unathorised = UNAUTHORISED,
        // Outcomes the web app's connectors (038) report beside the ones above.
        [System.Runtime.Serialization.EnumMember(Value = @"UNSUPPORTED")]
        Unsupported = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"UNEXPECTED")]
        Unexpected = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"NO-DATA")]
        NoData = 8,
        // The names 038 uses for the codes above.
        Ok = SUCCESS,
        NotFound = NOTFOUND,
        Error = ERROR,
    }

    /// <summary>
    /// How search constraints are combined; None leaves it to the integration.
    /// </summary>
    public enum LogicalOperators
    {
        None = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"AND")]
        AND = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"OR")]
        OR = 2,
    }

    /// <summary>
    /// How a search constraint's text is compared with property values.
    /// </summary>
    public enum FilterOperators
    {
        [System.Runtime.Serialization.EnumMember(Value = @"EQUALS")]
        EQUALS = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"CONTAINS")]
        CONTAINS = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"STARTS-WITH")]
        STARTSWITH = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"ENDS-WITH")]
        ENDSWITH = 3,
    }

    /// <summary>
    /// The state an upload task ends in.
    /// </summary>
    public enum UploadTaskStatus
    {
        Success = 0,
        // The forms integration output's (051) names for Error and Success. Where an alias stands decides the name
        // Newtonsoft writes for a value: these two places keep the written names ("FilesImported", "Error") as they were.
        Failed = Error,
        Error = 1,
        Cancelled = 2,
        // The task's document has reached the routing server and waits in a route's import, post-process or
        // validation queue; the web app stops polling there (065).
        AwaitingImport = 3,
        AwaitingPostProcess = 4,
        AwaitingValidation = 5,
        Created = 6,
        // The name the web app's connector upload (038) gives a finished upload.
        FilesImported = Success,
        Succeeded = Success,
    }

    /// <summary>
    /// An upload run by an integration.
    /// </summary>
    public class UploadTask
    {
        public Guid? Id { get; set; }

        public UploadTaskStatus StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public string IntegrationId { get; set; }

        public string ActionId { get; set; }

        public ClientAuthorisation ClientAuthorisation { get; set; }

        public IEnumerable<Setting> ConnectionSettings { get; set; }

        public IEnumerable<Setting> UploadSettings { get; set; }

        public ICollection<UploadField> BuiltinFields { get; set; }

        public ICollection<UploadField> CustomFields { get; set; }

        public ICollection<UploadFile> Files { get; set; }

        public DateTime? Updated { get; set; }

        /// <summary>
        /// What the integration made of the upload (document id, link ...), as the connector
        /// reported it (038).
        /// </summary>
        public ICollection<UploadDocumentReference> DocumentReferences { get; set; }
    }

    /// <summary>
    /// One reference to a document an upload created.
    /// </summary>
    public class UploadDocumentReference
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string DisplayValue { get; set; }

        public string InternalValue { get; set; }

        public string BarcodeValue { get; set; }

        public string ReferenceType { get; set; }
    }

    /// <summary>
    /// A setting that an integration action defines.
    /// </summary>
    public class Setting
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }

        public string Tooltip { get; set; }

        public SettingEditors SettingEditor { get; set; }

        public TextBoxValidations TextBoxValidation { get; set; }

        public IEnumerable<string> LookupValues { get; set; }

        public string CheckedValue { get; set; }

        public string UncheckedValue { get; set; }

        public string DefaultValue { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Describes one action that an integration offers.
    /// </summary>
    public class ActionInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// A node of an integration's browse tree, or a search hit.
    /// </summary>
    public class Node
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// A node as a browse answers it: the node and what the browse tree shows of it.
    /// </summary>
    public class BrowseNode : Node
    {
        public bool? CanSelect { get; set; }

        public bool? IsContainer { get; set; }

        public bool? HasChildren { get; set; }

        public string ParentId { get; set; }

        public string ParentName { get; set; }

        public IDictionary<string, string> Properties { get; set; }
    }

    /// <summary>
    /// A node as a search answers it.
    /// </summary>
    public class SearchNode : Node
    {
        public bool? IsContainer { get; set; }

        public bool? HasChildren { get; set; }

        public string ParentId { get; set; }

        public string ParentName { get; set; }

        public IDictionary<string, string> Properties { get; set; }
    }

    /// <summary>
    /// A property that browse and search results show for each node (the keys of the nodes' Properties).
    /// </summary>
    public class NodeProperty
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }

        public NodePropertyType? Type { get; set; }
    }

    public class SearchType
    {
        public string Id { get; set; }
    }

    public class GetNodeResponse
    {
        public StatusCode? StatusCode { get; set; }

        public ICollection<string> Errors { get; set; }

        public BrowseNode Node { get; set; }
    }

    public class GetNodeChildrenResponse
    {
        public StatusCode? StatusCode { get; set; }

        public ICollection<string> Errors { get; set; }

        public ICollection<BrowseNode> Children { get; set; }

        public ICollection<NodeProperty> DisplayProperties { get; set; }
    }

    public class GetSearchTypesResponse
    {
        public StatusCode? StatusCode { get; set; }

        public ICollection<string> Errors { get; set; }

        public ICollection<SearchType> SearchTypes { get; set; }
    }

    public class SearchResponse
    {
        public StatusCode? StatusCode { get; set; }

        public ICollection<string> Errors { get; set; }

        public ICollection<SearchNode> Results { get; set; }

        public ICollection<NodeProperty> DisplayProperties { get; set; }
    }
}
