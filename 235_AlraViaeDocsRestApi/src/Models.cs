using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AlraVia.eDocs.RestApi;

// The DM REST API's models, written from the connector's (178's) use of them. Each carries the
// properties that the API names and keeps the others in AdditionalProperties.

/// <summary>The sign-in request of POST connect.</summary>
public class ConnectData
{
	[JsonPropertyName("library")] public string? Library { get; set; }
	[JsonPropertyName("userid")] public string? UserId { get; set; }
	[JsonPropertyName("password")] public string? Password { get; set; }
}

/// <summary>The answer of POST connect: who signed in to which library, and the response headers (X-DM-DST).</summary>
public class ConnectResponse
{
	[JsonPropertyName("library")] public string? Library { get; set; }
	[JsonPropertyName("userid")] public string? UserId { get; set; }
	[JsonIgnore] public Dictionary<string, string> Headers { get; } = new(System.StringComparer.OrdinalIgnoreCase);
	[JsonExtensionData] public IDictionary<string, object> AdditionalProperties { get; set; } = new Dictionary<string, object>();
}

/// <summary>A document, folder, workspace, version or form of a list answer.</summary>
public class Item
{
	[JsonPropertyName("id")] public string? Id { get; set; }
	[JsonPropertyName("type")] public string? Type { get; set; }
	[JsonPropertyName("DOCNAME")] public string? DocumentName { get; set; }
	[JsonPropertyName("AUTHOR_ID")] public string? AuthorId { get; set; }
	[JsonPropertyName("TYPIST_ID")] public string? TypistId { get; set; }
	[JsonPropertyName("STATUS")] public string? Status { get; set; }
	[JsonPropertyName("VERSION")] public int? Version { get; set; }
	[JsonExtensionData] public IDictionary<string, object> AdditionalProperties { get; set; } = new Dictionary<string, object>();
}

/// <summary>The paging of a list answer.</summary>
public class ListSet
{
	[JsonPropertyName("start")] public int? Start { get; set; }
	[JsonPropertyName("max")] public int? Max { get; set; }
	[JsonPropertyName("total")] public int? Total { get; set; }
	[JsonPropertyName("ascending")] public string? Ascending { get; set; }
	[JsonPropertyName("descending")] public string? Descending { get; set; }
	[JsonPropertyName("filters")] public string? Filters { get; set; }
}

/// <summary>A page of a list answer.</summary>
public class ListResponse<T>
{
	[JsonPropertyName("data")] public List<T> List { get; set; } = [];
	[JsonPropertyName("set")] public ListSet Set { get; set; } = new();
}

/// <summary>The profile of a new document (POST documents).</summary>
public class DocumentProfile
{
	[JsonPropertyName("APP_ID")] public string? ApplicationId { get; set; }
	[JsonPropertyName("AUTHOR_ID")] public string? AuthorId { get; set; }
	[JsonPropertyName("DOCNAME")] public string? DocumentName { get; set; }
	[JsonPropertyName("STORAGE")] public string? StorageId { get; set; }
	[JsonPropertyName("TYPE_ID")] public string? TypeId { get; set; }
	[JsonPropertyName("TYPIST_ID")] public string? TypistId { get; set; }
	[JsonPropertyName("_restapi")] public NewProfileData? NewProfileData { get; set; }
	[JsonExtensionData] public IDictionary<string, object> AdditionalProperties { get; set; } = new Dictionary<string, object>();
}

/// <summary>Where and under which form a new document is profiled, and its trustees.</summary>
public class NewProfileData
{
	[JsonPropertyName("form_name")] public string? FormName { get; set; }
	[JsonPropertyName("ref")] public Reference? Reference { get; set; }
	[JsonPropertyName("security")] public List<Trustee>? Security { get; set; }
}

/// <summary>The container a new document is filed in.</summary>
public class Reference
{
	[JsonPropertyName("lib")] public string? Library { get; set; }
	[JsonPropertyName("type")] public string? Type { get; set; }
	[JsonPropertyName("id")] public string? Id { get; set; }
}

/// <summary>A user or group and its rights on a document.</summary>
public class Trustee
{
	[JsonPropertyName("name")] public string? UserId { get; set; }
	[JsonPropertyName("rights")] public int Rights { get; set; }
}

/// <summary>The profile of a new version.</summary>
public class VersionProfile
{
	[JsonPropertyName("DOCNAME")] public string? DocumentName { get; set; }
	[JsonPropertyName("AUTHOR_ID")] public string? AuthorId { get; set; }
	[JsonPropertyName("TYPIST_ID")] public string? TypistId { get; set; }
	[JsonPropertyName("COMMENT")] public string? Comment { get; set; }
}

/// <summary>A status change of a document (%LOCK, %UNLOCK) on one of its versions.</summary>
public class DocumentOperation
{
	[JsonPropertyName("_restapi")] public string? Status { get; set; }
	[JsonPropertyName("VERSION_ID")] public string? VersionId { get; set; }
}

/// <summary>A search by a search form and its field criteria.</summary>
public class SearchFormData
{
	[JsonPropertyName("form_name")] public string? FormName { get; set; }
	[JsonPropertyName("criteria")] public Dictionary<string, string>? Criteria { get; set; }
}

/// <summary>The type of a profile column (by name in the JSON).</summary>
[JsonConverter(typeof(JsonStringEnumConverter<ColumnTypes>))]
public enum ColumnTypes
{
	String,
	Integer,
	Date,
	Decimal,
	Boolean,
}

/// <summary>A profile column of a form.</summary>
public class ColumnDefinition
{
	[JsonPropertyName("type")] public ColumnTypes Type { get; set; }
	[JsonPropertyName("length")] public int? Length { get; set; }
}

/// <summary>A profile form and its fields.</summary>
public class FormDefinition
{
	[JsonPropertyName("name")] public string? Name { get; set; }
	[JsonPropertyName("fields")] public List<FieldDefinition> Fields { get; set; } = [];
}

/// <summary>A field of a profile form: its lookup table, its selections or its child fields.</summary>
public class FieldDefinition
{
	[JsonPropertyName("name")] public string? Name { get; set; }
	[JsonPropertyName("prompt")] public string? Prompt { get; set; }
	[JsonPropertyName("lookup")] public string? Lookup { get; set; }
	[JsonPropertyName("fields")] public List<FieldDefinition>? Fields { get; set; }
	[JsonPropertyName("selections")] public List<FieldSelection>? Selections { get; set; }
}

/// <summary>One choice of a field's selection list.</summary>
public class FieldSelection
{
	[JsonPropertyName("display")] public string? Display { get; set; }
	[JsonPropertyName("value")] public string? Value { get; set; }
}

/// <summary>A row of a lookup table.</summary>
public class LookupItem
{
	[JsonPropertyName("items")] public List<LookupItemValue> Items { get; set; } = [];
}

/// <summary>A column value of a lookup row: the column's name and title, whether it is shown, and the value.</summary>
public class LookupItemValue
{
	[JsonPropertyName("property")] public string? PropertyName { get; set; }
	[JsonPropertyName("title")] public string? Title { get; set; }
	[JsonPropertyName("visible")] public bool Visible { get; set; } = true;
	[JsonPropertyName("data")] public string? Data { get; set; }
}

/// <summary>The body of an error answer.</summary>
public class ErrorResponse
{
	[JsonPropertyName("error")] public Error? Error { get; set; }
}

/// <summary>The error of an error answer.</summary>
public class Error
{
	[JsonPropertyName("code")] public int? Code { get; set; }
	[JsonPropertyName("message")] public string? Message { get; set; }
}
