// Response models of the ECM REST API client, written from 156's callers. Every object the server sends carries
// "id", "type" and (mostly) "name"; a reference that the request did not expand comes with its id and type only.
// ResponseRefConverter makes the class named by "type".
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.ObjectiveEcmApi.Models.Responses;

[JsonConverter(typeof(ResponseRefConverter))]
public partial class ResponseRef
{
    public string Id { get; set; }
    public string Type { get; set; }
    public string Name { get; set; }
    /// <summary>The containing object, where the object has one and it was sent.</summary>
    public ResponseRef Parent { get; set; }

    /// <summary>The object as the expanded class; an object that was not sent as that class throws.</summary>
    public T CastTo<T>() where T : ResponseRef
        => this as T ?? throw new InvalidCastException($"Object {Id} ({Type}) is not a {typeof(T).Name}; expand it in the request");
}

public partial class ResponseMainObject : ResponseRef
{
    /// <summary>The object's type definition.</summary>
    public ResponseRef Definition { get; set; }
    public ResponseRef Security { get; set; }
}

public partial class ResponseCatalogueableObject : ResponseMainObject
{
    /// <summary>The catalogue values, one per catalogue the object holds.</summary>
    public List<ResponseCatalogueValue> Fields { get; set; } = new();

    /// <summary>The values of the object's type catalogue (the catalogue its definition names), or null.</summary>
    public ResponseCatalogueValue FindTypeCatalogueValue()
    {
        var type_catalogue_id = (Definition as ResponseObjectType)?.TypeCatalogue?.Id;

        return type_catalogue_id == null ? null : Fields?.FirstOrDefault(f => f.Catalogue?.Id == type_catalogue_id);
    }
}

public partial class ResponseHierarchyObject : ResponseCatalogueableObject
{
    [JsonIgnore] public bool IsFolder => this is ResponseFolder or ResponseFile;
}

public partial class ResponseElectronicObject : ResponseHierarchyObject { }
public partial class ResponseEDocument : ResponseElectronicObject
{
    public int CurrentVersionNumber { get; set; }
    public int LastPublishedVersionNumber { get; set; }
    public string Extension { get; set; }
    public ResponseRef LatestOpenableVersion { get; set; }
    public List<ResponseRef> Versions { get; set; }
}
public partial class ResponseFolder : ResponseHierarchyObject { }
public partial class ResponseFile : ResponseHierarchyObject
{
    public string FileNumber { get; set; }
}
public partial class ResponseFolderItem : ResponseHierarchyObject { }
public partial class ResponseFilePart : ResponseHierarchyObject { }
public partial class ResponseInternetLink : ResponseHierarchyObject { }
public partial class ResponsePhysicalObject : ResponseHierarchyObject { }
public partial class ResponsePhysicalDocument : ResponseHierarchyObject { }
public partial class ResponsePhysicalContainer : ResponseHierarchyObject { }
public partial class ResponseGroup : ResponseCatalogueableObject { }
public partial class ResponseUser : ResponseCatalogueableObject
{
    public ResponseRef HomeFolder { get; set; }
}
public partial class ResponseKeyword : ResponseCatalogueableObject { }
public partial class ResponseKeywordLibrary : ResponseCatalogueableObject { }
public partial class ResponseLocation : ResponseCatalogueableObject { }
public partial class ResponseReport : ResponseCatalogueableObject { }
public partial class ResponseRepository : ResponseCatalogueableObject { }
public partial class ResponseWorkflow : ResponseCatalogueableObject { }
public partial class ResponseAlias : ResponseRef { }

public partial class ResponseDocumentVersion : ResponseCatalogueableObject
{
    public int Revision { get; set; }
    public string VersionLabel { get; set; }
    public string Extension { get; set; }
    public long FileSize { get; set; }
    public string State { get; set; }
}

/// <summary>A type definition (document type, folder type, ...).</summary>
public partial class ResponseObjectType : ResponseRef
{
    public string InternalName { get; set; }
    public bool CommonlySearched { get; set; }
    public ResponseRef RootDefinition { get; set; }
    /// <summary>The type's own catalogue.</summary>
    public ResponseRef TypeCatalogue { get; set; }
    public List<ResponseRef> AvailableCatalogues { get; set; } = new();
    /// <summary>The type this type derives from.</summary>
    public ResponseRef SuperType { get; set; }
}

public partial class ResponseCatalogue : ResponseRef
{
    public List<ResponseFieldView> FieldViews { get; set; } = new();
}

public partial class ResponseFieldView : ResponseRef
{
    public ResponseFieldDefinition Field { get; set; }
    /// <summary>The field's value type (an object type id for object fields).</summary>
    public string BaseObjectType { get; set; }
    public int Length { get; set; }
    public bool Mandatory { get; set; }
    public bool Multivalue { get; set; }
    public List<string> ListValues { get; set; }
}

public partial class ResponseFieldDefinition : ResponseRef
{
    /// <summary>The field's type definition (the search operators depend on it).</summary>
    public ResponseRef Definition { get; set; }
    public ResponseValidation Validation { get; set; }
}

/// <summary>A field's validation: the values it allows.</summary>
public partial class ResponseValidation
{
    public List<string> ListValues { get; set; }
}

/// <summary>The values of one catalogue on an object.</summary>
public partial class ResponseCatalogueValue : ResponseRef
{
    public ResponseRef Catalogue { get; set; }
    public List<ResponseFieldValue> FieldValues { get; set; } = new();

    /// <summary>The value of the field with this name (ignoring case), or null.</summary>
    public ResponseFieldValue FindFieldValueByName(string field_name)
        => FieldValues?.FirstOrDefault(f => string.Equals(f.Field?.Name, field_name, StringComparison.CurrentCultureIgnoreCase));
}

public partial class ResponseFieldValue
{
    public ResponseFieldDefinition Field { get; set; }
    public List<ResponseValue> Values { get; set; } = new();
}

public partial class ResponseValue
{
    public string Value { get; set; }
}

public partial class ResponseSecurityDetails : ResponseRef
{
    public ResponseRef CurrentUserPrivileges { get; set; }
    public string AccessControl { get; set; }
}

public partial class ResponsePrivilege : ResponseRef
{
    public bool CanCreate { get; set; }
    public bool CanSee { get; set; }
}

public partial class PageItemsOfResponseKeyword : ResponseList<ResponseKeyword> { }
public partial class PageItemsOfResponseKeywordLibrary : ResponseList<ResponseKeywordLibrary> { }

/// <summary>Makes the ResponseRef class that the object's "type" names.</summary>
public class ResponseRefConverter : JsonConverter
{
    private static readonly Dictionary<string, Type> Types = new(StringComparer.OrdinalIgnoreCase)
    {
        ["document"] = typeof(ResponseEDocument),
        ["documentversion"] = typeof(ResponseDocumentVersion),
        ["electronicobject"] = typeof(ResponseElectronicObject),
        ["folder"] = typeof(ResponseFolder),
        ["file"] = typeof(ResponseFile),
        ["filepart"] = typeof(ResponseFilePart),
        ["internetlink"] = typeof(ResponseInternetLink),
        ["physicalobject"] = typeof(ResponsePhysicalObject),
        ["physicaldocument"] = typeof(ResponsePhysicalDocument),
        ["physicalcontainer"] = typeof(ResponsePhysicalContainer),
        ["group"] = typeof(ResponseGroup),
        ["user"] = typeof(ResponseUser),
        ["keyword"] = typeof(ResponseKeyword),
        ["keywordlibrary"] = typeof(ResponseKeywordLibrary),
        ["location"] = typeof(ResponseLocation),
        ["report"] = typeof(ResponseReport),
        ["repository"] = typeof(ResponseRepository),
        ["workflow"] = typeof(ResponseWorkflow),
        ["alias"] = typeof(ResponseAlias),
        ["definition"] = typeof(ResponseObjectType),
        ["catalogue"] = typeof(ResponseCatalogue),
        ["catalogueValue"] = typeof(ResponseCatalogueValue),
        ["fieldview"] = typeof(ResponseFieldView),
        ["field"] = typeof(ResponseFieldDefinition),
        ["security"] = typeof(ResponseSecurityDetails),
        ["privilege"] = typeof(ResponsePrivilege),
    };

    public override bool CanConvert(Type object_type) => typeof(ResponseRef).IsAssignableFrom(object_type);

    public override bool CanWrite => false;

    public override object ReadJson(JsonReader reader, Type object_type, object existing_value, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        var item = JObject.Load(reader);
        var type_name = (string) item["type"];
        var target = type_name != null && Types.TryGetValue(type_name, out var named) && object_type.IsAssignableFrom(named)
            ? named
            : object_type;

        var result = (ResponseRef) Activator.CreateInstance(target);
        serializer.Populate(item.CreateReader(), result);
        return result;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

    /// <summary>The "type" the server sends for a class (the stand-in and tests use it).</summary>
    public static string TypeNameOf(Type type) => Types.FirstOrDefault(t => t.Value == type).Key;
}

public partial class ResponseAdvancedSearch
{
    public int HitCount { get; set; }
    public List<SearchHit> Hits { get; set; }
}

public partial class SearchHit
{
    public ResponseRef Result { get; set; }
}
