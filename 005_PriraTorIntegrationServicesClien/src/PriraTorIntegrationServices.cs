namespace PriraTor.IntegrationServices.Client
{
    #pragma warning disable // Disable all warnings

    /// <summary>
    /// Possible statuses
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum CheckUserAuthResponseStatusCode
    {
        // Request was successful.
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,
        // User not authenticated.
        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,
        // User added but not approved.
        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,
        // Not used.
        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,
        // Service is currently unavailable.
        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,
        // A general error occurred while processing your request.
        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
    }

    /// <summary>
    /// Possible values are `NONE`, `OAUTH2`.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum ClientAuthorisationType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        NONE = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"OAUTH2")]
        OAUTH2 = 1,
    }

    /// <summary>
    /// Possible statuses
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum GetDefaultUploadPropertiesResponseStatusCode
    {
        // Request was successful.
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,
        // User not authenticated.
        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,
        // User added but not approved.
        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,
        // Invalid repository.
        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,
        // Service is currently unavailable.
        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,
        // A general error occurred while processing your request.
        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
    }

    /// <summary>
    /// Possible statuses
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum GetNodeChildrenResponseStatusCode
    {
        // Request was successful.
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,
        // User not authenticated.
        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,
        // User added but not approved.
        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,
        // Invalid repository or node Id.
        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,
        // Service is currently unavailable.
        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,
        // A general error occurred while processing your request.
        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
    }

    /// <summary>
    /// Possible statuses
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum GetNodeResponseStatusCode
    {
        // Request was successful.
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,
        // User not authenticated.
        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,
        // User added but not approved.
        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,
        // Invalid repository or node Id.
        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,
        // Service is currently unavailable.
        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,
        // A general error occurred while processing your request.
        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
    }

    /// <summary>
    /// Possible statuses
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum GetSearchTypesResponseStatusCode
    {
        // Request was successful.
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,
        // User not authenticated.
        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,
        // User added but not approved.
        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,
        // Not used.
        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,
        // Service is currently unavailable.
        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,
        // A general error occurred while processing your request.
        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
    }

    /// <summary>
    /// Possible values are `NONE`, `OAUTH2`.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum InteractiveAuthorisationParametersType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        NONE = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"OAUTH2")]
        OAUTH2 = 1,
    }

    /// <summary>
    /// Possible statuses
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum LookupResponseStatusCode
    {
        // Request was successful.
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,
        // User not authenticated.
        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,
        // User added but not approved.
        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,
        // Invalid repository or node Id.
        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,
        // Service is currently unavailable.
        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,
        // A general error occurred while processing your request.
        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
    }

    /// <summary>
    /// Possible values are:<br /><i>BOOLEAN</i>: A boolean value - true or false<br /><i>DATE</i>: A date<br /><i>DATETIME</i>: A date and time<br /><i>NUMBER</i>: A number<br /><i>TEXT</i>: A generic text property
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum NodePropertyType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"BOOLEAN")]
        BOOLEAN = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"DATE")]
        DATE = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"DATETIME")]
        DATETIME = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"NUMBER")]
        NUMBER = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"TEXT")]
        TEXT = 4,
    }

    /// <summary>
    /// Possible values are `IMPLICIT`, `AUTHORIZATION-CODE`.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum OAuth2AuthorisationParametersGrantType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"IMPLICIT")]
        IMPLICIT = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"AUTHORIZATION-CODE")]
        AUTHORIZATIONCODE = 1,
    }

    /// <summary>
    /// Possible statuses
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum OpenContentStreamResponseStatusCode
    {
        // Request was successful.
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,
        // User not authenticated.
        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,
        // User added but not approved.
        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,
        // Invalid repository or node Id.
        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,
        // Service is currently unavailable.
        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,
        // A general error occurred while processing your request.
        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
    }

    /// <summary>
    /// Defines how searched text is treated in comparison to node property values.<br /><i>EQUALS</i>: Property values must exactly match a search term<br /><i>CONTAINS</i>: Property values may contain a search term<br /><i>STARTS-WITH</i>: Property values may start with a search term<br /><i>ENDS-WITH</i>: Property values may end with a search term
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum Operators
    {
        // Matches an exact value.
        [System.Runtime.Serialization.EnumMember(Value = @"EQUALS")]
        EQUALS = 0,
        // Contains text within the specified value.
        [System.Runtime.Serialization.EnumMember(Value = @"CONTAINS")]
        CONTAINS = 1,
        // Any value that starts with the specified value.
        [System.Runtime.Serialization.EnumMember(Value = @"STARTS-WITH")]
        STARTSWITH = 2,
        // Any value that ends with the specified value.
        [System.Runtime.Serialization.EnumMember(Value = @"ENDS-WITH")]
        ENDSWITH = 3,
    }

    /// <summary>
    /// Defines how searched text is treated in comparison to node property values.<br /><i>EQUALS</i>: Property values must exactly match a search term<br /><i>CONTAINS</i>: Property values may contain a search term<br /><i>STARTS-WITH</i>: Property values may start with a search term<br /><i>ENDS-WITH</i>: Property values may end with a search term
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum SearchFilterOperator
    {
        // Matches an exact value.
        [System.Runtime.Serialization.EnumMember(Value = @"EQUALS")]
        EQUALS = 0,
        // Contains text within the specified value.
        [System.Runtime.Serialization.EnumMember(Value = @"CONTAINS")]
        CONTAINS = 1,
        // Any value that starts with the specified value.
        [System.Runtime.Serialization.EnumMember(Value = @"STARTS-WITH")]
        STARTSWITH = 2,
        // Any value that ends with the specified value.
        [System.Runtime.Serialization.EnumMember(Value = @"ENDS-WITH")]
        ENDSWITH = 3,
    }

    /// <summary>
    /// Defines how multiple search filters are combined.<br /><i>AND</i>: All filters must be satisfied to match.<br /><i>OR</i>: Only one search filter must be satisfied to match.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum SearchQueryOperator
    {
        [System.Runtime.Serialization.EnumMember(Value = @"AND")]
        AND = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"OR")]
        OR = 1,
    }

    /// <summary>
    /// Possible statuses
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum SearchResponseStatusCode
    {
        // Request was successful.
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,
        // User not authenticated.
        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,
        // User added but not approved.
        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,
        // Invalid repository or node id.
        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,
        // Service is currently unavailable.
        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,
        // A general error occurred while processing your request.
        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
    }

    /// <summary>
    /// Possible values are TEXTBOX, PASSWORD, COMBOBOX, CHECKBOX. If not specified TEXTBOX is used by default
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum SettingEditor
    {
        [System.Runtime.Serialization.EnumMember(Value = @"TEXTBOX")]
        TEXTBOX = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"PASSWORD")]
        PASSWORD = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"COMBOBOX")]
        COMBOBOX = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"CHECKBOX")]
        CHECKBOX = 3,
    }

    /// <summary>
    /// Type of validation to use for TEXTBOX text entries. Defaults to no validation.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum SettingTextBoxValidation
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        NONE = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"INTEGER")]
        INTEGER = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"POSITIVE-INTEGER")]
        POSITIVEINTEGER = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"DECIMAL")]
        DECIMAL = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"POSITIVE-DECIMAL")]
        POSITIVEDECIMAL = 4,
    }

    /// <summary>
    /// Possible statuses
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum UpdateUploadPropertiesResponseStatusCode
    {
        // Request was successful.
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,
        // User not authenticated.
        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,
        // User added but not approved.
        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,
        // Not used.
        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,
        // Service is currently unavailable.
        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,
        // A general error occurred while processing your request.
        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
    }

    /// <summary>
    /// Possible values are `DOCUMENT`, `INDEX`, `OTHER`.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum UploadFileType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"DOCUMENT")]
        DOCUMENT = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"INDEX")]
        INDEX = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"OTHER")]
        OTHER = 2,
    }

    /// <summary>
    /// Possible values are:<br /><i>NONE</i>: None - events. If this event type is returned in callback request, then problem occurred in PriraTor Upload Service.<br /><i>TASK-CREATED</i>: Upload client task has been created.<br /><i>UPDATED-PROPERTIES</i>: Properties of the task were updated.<br /><i>POSTED-FILE-CONTENT</i>: File was successfully uploaded to the task.<br /><i>ADDED-TO-QUEUE</i>: Task was added to the queue. The task will be processed by PriraTor service.<br /><i>UPLOAD-STARTED</i>: Task processing has been started.<br /><i>UPLOAD-COMPLETED</i>: Task processing has been finished successfully.<br /><i>UPLOAD-CANCELLED</i>: Task processing has been cancelled.<br /><i>UPLOAD-FAILED</i>: Task processing has been failed due to error.<br /><i>TASK-DELETED</i>: Task has been deleted.<br />
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum UploadTaskEventEventType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        NONE = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"TASK-CREATED")]
        TASKCREATED = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"UPDATED-PROPERTIES")]
        UPDATEDPROPERTIES = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"POSTED-FILE-CONTENT")]
        POSTEDFILECONTENT = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"ADDED-TO-QUEUE")]
        ADDEDTOQUEUE = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"UPLOAD-STARTED")]
        UPLOADSTARTED = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"UPLOAD-COMPLETED")]
        UPLOADCOMPLETED = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"UPLOAD-CANCELLED")]
        UPLOADCANCELLED = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"UPLOAD-FAILED")]
        UPLOADFAILED = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"TASK-DELETED")]
        TASKDELETED = 9,
    }

    /// <summary>
    /// Possible values are:<br /><i>CREATED</i>: Task has been created<br /><i>WAITING</i>: Task has been added to the queue<br /><i>RUNNING</i>: Task has been started<br /><i>CANCELLED</i>: Task has been cancelled<br /><i>COMPLETED</i>: Task has been completed<br /><i>FAILED</i>: Task has been failed
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.6.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum UploadTaskStatusCode
    {
        [System.Runtime.Serialization.EnumMember(Value = @"CREATED")]
        CREATED = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"WAITING")]
        WAITING = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"RUNNING")]
        RUNNING = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"CANCELLED")]
        CANCELLED = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"COMPLETED")]
        COMPLETED = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"FAILED")]
        FAILED = 5,
    }
}
