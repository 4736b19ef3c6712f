// Stand-in for the QuabeVex Content Manager Service API's .NET model (HP.HPTRIM.ServiceModel), which no registry serves.
// Only the types and members that 221 (QuabeVex Content Manager connector) uses: records, record types, field
// definitions, locations and revisions, the typed property wrappers, the request objects it sends and the responses
// it reads. Written from the connector's calls; serialised as JSON by the ServiceStack client stand-in.
using ServiceStack;

namespace HP.HPTRIM.ServiceModel;

/// <summary>A value of a record's property or user field.</summary>
public interface ITrimProperty
{
    /// <summary>The value as text (empty when the property has no value).</summary>
    string StringValue { get; }
}

/// <summary>A typed property value; a null Value is an empty property.</summary>
public class TrimProperty<T> : ITrimProperty where T : struct
{
    public T? Value { get; set; }
    public string StringValue => Value?.ToString() ?? string.Empty;
    public static implicit operator TrimProperty<T>(T value) => new() { Value = value };
    public static implicit operator T(TrimProperty<T> property) => property?.Value ?? default;
}

public class TrimStringProperty : ITrimProperty
{
    public string Value { get; set; }
    public string StringValue => Value ?? string.Empty;
    public static implicit operator TrimStringProperty(string value) => new() { Value = value };
    public static implicit operator string(TrimStringProperty property) => property?.Value;
    public override string ToString() => Value;
}

public class TrimDateTime : ITrimProperty
{
    public bool IsClear { get; set; }
    public bool IsTimeClear { get; set; }
    public DateTime? DateTime { get; set; }
    public string StringValue => IsClear || DateTime == null ? string.Empty : IsTimeClear ? DateTime.Value.ToString("yyyy-MM-dd") : DateTime.Value.ToString("o");
}

/// <summary>The assembly's anchor type (the serialiser looks property types up in its assembly).</summary>
public class Database { }

/// <summary>An object's user-defined field values, by field search clause name.</summary>
public class FieldDictionary : Dictionary<string, ITrimProperty> { }
public class PropertiesDictionary : Dictionary<string, PropertyOrFieldDefList> { }
public class BaseObjectTypeStringDictionary : Dictionary<BaseObjectTypes, string> { }
public class XdmsSystemsDictionary : Dictionary<string, bool> { }
public class XdmsSystemDateTimeDictionary : Dictionary<string, TrimDateTime> { }
public class TrayTypeStringDictionary : Dictionary<string, string> { }
public class SearchDefaultsDictionary : Dictionary<BaseObjectTypes, UserSearchDefaults> { }
public class DisposalTypesDictionary : Dictionary<string, BooleanWithReason> { }
public class PermissionsDictionary : Dictionary<string, bool> { }
public class DisposalIssuesDictionary : Dictionary<string, bool> { }
public class EnumItemDetailDictionary : Dictionary<string, EnumItemList> { }
public class AllEnumByKeyDictionary : Dictionary<string, AllEnumerations> { }
public class BaseObjectTypeByKeyDictionary : Dictionary<string, BaseObjectTypes> { }
public class FunctionProfilesDictionary : Dictionary<string, TrimAccessControlFunction> { }
public class MessagesDictionary : Dictionary<string, string> { }
public class MainObjectLinkDictionary : Dictionary<string, string> { }
public class ClausesDictionary : Dictionary<BaseObjectTypes, SearchClauseOrFieldDefList> { }
public class UserOptionPropertiesDictionary : Dictionary<string, UserOptionPropertyDefList> { }
public class UserSearchDefaults { }
public class BooleanWithReason { public bool Value { get; set; } public string Reason { get; set; } }
public class EnumItemList : List<string> { }
public class AllEnumerations : List<string> { }
public class TrimAccessControlFunction { }
public class PropertyOrFieldDefList : List<string> { }
public class SearchClauseOrFieldDefList : List<string> { }
public class UserOptionPropertyDefList : List<string> { }

// A reference to a main object is the object itself with its unique id (Uri) or a name/number the server finds it by
// (FindBy) set; the references the records hold carry the referenced object's other properties when asked for.
public class RecordRef : Record { }
public class RecordTypeRef : RecordType { }
public class LocationRef : Location { }
public class ClassificationRef : Classification { }
public class JurisdictionRef : Jurisdiction { }
public class SecurityCaveatRef : TrimMainObject { }
public class SecurityLevelRef : TrimMainObject { }
public partial class Classification : TrimMainObject { }
public partial class Jurisdiction : TrimMainObject { }

/// <summary>Asks the server to delete the object named.</summary>
public class DeleteMainObject
{
    public string Id { get; set; }
    public BaseObjectTypes TrimType { get; set; }
}

public class TrimMainObject
{
    public long Uri { get; set; }
    public string FindBy { get; set; }
    public BaseObjectTypes TrimType { get; set; }
    public FieldDictionary Fields { get; set; }
    public PropertiesDictionary Properties { get; set; }
    public DeleteMainObject DeleteMainObject { get; set; }
}

public class TrimSecurityProfile
{
    public List<SecurityCaveatRef> Caveats { get; set; }
    public SecurityLevelRef SecurityLevel { get; set; }
}

public class SetAssignee
{
    public AssigneeType AssigneeType { get; set; }
    public LocationRef NewAssignee { get; set; }
}

public class SetAsFinal { }

public partial class Record : TrimMainObject
{
    public TrimStringProperty Title { get; set; }
    public TrimStringProperty Number { get; set; }
    public TrimStringProperty GeneratedTitle { get; set; }
    public RecordTypeRef RecordType { get; set; }
    public RecordRef Container { get; set; }
    public TrimProperty<bool> IsContainer { get; set; }
    public TrimSecurityProfile SecurityProfile { get; set; }
    public SetAssignee SetAssignee { get; set; }
    public SetAsFinal SetAsFinal { get; set; }
    /// <summary>The server-side path of an uploaded file that the record takes as its document.</summary>
    public string FilePath { get; set; }
    public List<RecordRendition> ChildRenditions { get; set; }
    /// <summary>Posted with an existing record's Uri: the file becomes a new revision of that record.</summary>
    public bool? makeNewRevision { get; set; }
    public string comments { get; set; }
    public Checkout Checkout { get; set; }
    public UndoCheckout UndoCheckout { get; set; }
}

public class Checkout { public string Comments { get; set; } }
public class UndoCheckout { public string Comments { get; set; } }

public enum RenditionType { Original, OCR, Redacted, Other, Ocr = OCR, AsIs = Original, Copy = Other }

public class RecordType : TrimMainObject
{
    public TrimStringProperty Name { get; set; }
}

public class FieldDefinition : TrimMainObject
{
    public TrimStringProperty Name { get; set; }
    public TrimStringProperty SearchClauseName { get; set; }
    public TrimProperty<int> Length { get; set; }
    public TrimProperty<UserFieldFormats> Format { get; set; }
}

public partial class Location : TrimMainObject
{
    public TrimStringProperty LongName { get; set; }
    public string NameString { get; set; }
}

public class Revision : TrimMainObject
{
    public RecordRef Record { get; set; }
    public TrimProperty<int> RevisionNumber { get; set; }
    public TrimProperty<long> Bytes { get; set; }
    public TrimStringProperty Extension { get; set; }
}

public class RecordRendition : TrimMainObject
{
    /// <summary>The server-side path of the uploaded file the rendition takes.</summary>
    public string FromFileName { get; set; }
    public RenditionType TypeOfRendition { get; set; }
    public string Description { get; set; }
}

/// <summary>An error the server reports for an object it could not create or update.</summary>
public class UpdateErrorResponse
{
    public string ErrorCode { get; set; }
    public string Message { get; set; }
}

public class TrimResponse<T>
{
    public List<T> Results { get; set; } = [];
    public long TotalResults { get; set; }
    /// <summary>The number of objects the search found (asked for with countResults).</summary>
    public long Count { get; set; }
    public string SearchTitle { get; set; }
    public bool HasMoreItems { get; set; }
    public List<UpdateErrorResponse> UpdateErrorResults { get; set; }
    public ResponseStatus ResponseStatus { get; set; }
}

public class RecordsResponse : TrimResponse<Record> { }
public class RecordTypesResponse : TrimResponse<RecordType> { }
public class FieldDefinitionsResponse : TrimResponse<FieldDefinition> { }
public class LocationsResponse : TrimResponse<Location> { }

/// <summary>A location search: the query text and the columns (properties) to return.</summary>
[Route("/Location", "GET")]
public class LocationsRequest
{
    public string Where { get; set; }
    public List<string> Columns { get; set; } = [];
}
public class RevisionsResponse : TrimResponse<Revision> { }

public class VersionResponse
{
    public string SoftwareVersion { get; set; }
}

[Route("/UploadFile", "POST")]
public class UploadFile { }

public class UploadFileResponse
{
    public string FilePath { get; set; }
    public ResponseStatus ResponseStatus { get; set; }
}

/// <summary>Asks for an object's document content.</summary>
public class DownloadRequest
{
    public BaseObjectTypes TrimType { get; set; }
    public string Id { get; set; }
    public DownloadType DownloadType { get; set; }
}

[Route("/Record/{Id}/File/Document", "GET")]
public class RecordDownload : DownloadRequest { }

[Route("/Revision/{Id}/File/Document", "GET")]
public class RevisionDownload : DownloadRequest { }
