// Stand-in for the Box .NET SDK (Box.V2.Core, not served here): the models 091's Box connector reads, with the
// JSON names of the Box Content API.
using System.Text.Json.Serialization;

namespace Box.V2.Models
{
    /// <summary>
    /// Models that System.Text.Json reads from Box Content API JSON. An item read as BoxItem
    /// becomes a BoxFile or BoxFolder according to its "type" member, and any other type value
    /// leaves a plain BoxItem. Type is then fixed by the class rather than taken from the JSON.
    /// </summary>
    [JsonPolymorphic(TypeDiscriminatorPropertyName = "type", IgnoreUnrecognizedTypeDiscriminators = true)]
    [JsonDerivedType(typeof(BoxFile), "file")]
    [JsonDerivedType(typeof(BoxFolder), "folder")]
    public class BoxItem
    {
        [JsonPropertyName("id")] public string Id { get; set; } = string.Empty;
        [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
        [JsonPropertyName("size")] public long? Size { get; set; }
        [JsonPropertyName("parent")] public BoxFolder? Parent { get; set; }
        [JsonPropertyName("created_at")] public DateTimeOffset? CreatedAt { get; set; }
        [JsonPropertyName("modified_at")] public DateTimeOffset? ModifiedAt { get; set; }
        [JsonIgnore] public virtual string Type => "item";
    }

    public class BoxFile : BoxItem
    {
        [JsonPropertyName("content_modified_at")] public DateTimeOffset? ContentModifiedAt { get; set; }
        [JsonIgnore] public override string Type => "file";
    }

    public class BoxFolder : BoxItem
    {
        [JsonIgnore] public override string Type => "folder";
    }

    public class BoxCollection<T>
    {
        [JsonPropertyName("total_count")] public int TotalCount { get; set; }
        [JsonPropertyName("entries")] public IList<T> Entries { get; set; } = new List<T>();
    }

    public class BoxEnterpriseMetadataTemplateCollection<T>
    {
        [JsonPropertyName("entries")] public List<T> Entries { get; set; } = new();
    }

    public class BoxMetadataTemplate
    {
        [JsonPropertyName("templateKey")] public string TemplateKey { get; set; } = string.Empty;
        [JsonPropertyName("displayName")] public string DisplayName { get; set; } = string.Empty;
        [JsonPropertyName("fields")] public List<BoxMetadataTemplateField> Fields { get; set; } = new();
    }

    public class BoxMetadataTemplateField
    {
        [JsonPropertyName("type")] public string Type { get; set; } = string.Empty;
        [JsonPropertyName("key")] public string Key { get; set; } = string.Empty;
        [JsonPropertyName("displayName")] public string DisplayName { get; set; } = string.Empty;
        [JsonPropertyName("options")] public List<BoxMetadataTemplateFieldOption>? Options { get; set; }
    }

    public class BoxMetadataTemplateFieldOption
    {
        [JsonPropertyName("key")] public string Key { get; set; } = string.Empty;
    }

    public class BoxRequestEntity
    {
        [JsonPropertyName("id")] public string Id { get; set; } = string.Empty;
    }

    public class BoxFileRequest : Request.BoxItemRequest { }

    public class BoxFolderRequest : Request.BoxItemRequest { }
}

namespace Box.V2.Models.Request
{
    /// <summary>The fields a file or folder create/update request sends (the id goes in the path).</summary>
    public class BoxItemRequest
    {
        [JsonIgnore] public string? Id { get; set; }
        [JsonPropertyName("name"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public string? Name { get; set; }
        [JsonPropertyName("parent"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public BoxRequestEntity? Parent { get; set; }
    }

}
