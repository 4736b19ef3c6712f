using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

/// <summary>
/// A column of an indexing list's detail view; Type names the kind of column and picks the subclass
/// when read from JSON.
/// </summary>
[JsonConverter(typeof(JsonInheritanceConverter), "type")]
[JsonInheritance("action", typeof(ActionColumn))]
[JsonInheritance("status", typeof(StatusColumn))]
[JsonInheritance("thumbnail", typeof(ThumbnailColumn))]
[JsonInheritance("fileInfo", typeof(FileInformationColumn))]
public abstract class CustomColumn
{
    public abstract string Type { get; }
}
