/*
 * Models where redaction data comes from, as a polymorphic Newtonsoft.Json type: a discriminator
 * string picks which subclass a JSON object becomes. The empty base holds no settings of its own;
 * each subclass carries the settings for one source kind.
 */
using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.Redaction.Source;

/// <summary>
/// Each subclass needs its own JsonInheritance entry here, so the converter can write its
/// discriminator and map it back when reading.
/// </summary>
[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("identify-grid", typeof(RedactionSourceIdentifyGrid))]
[JsonInheritance("single-field", typeof(RedactionSourceSingleField))]
[JsonInheritance("page", typeof(RedactionSourcePage))]
public abstract class RedactionSource
{
}

public class RedactionSourceIdentifyGrid : RedactionSource
{
    public string GridFieldId { get; set; }
    public string SelectionColumn { get; set; }
    public string ValueColumn { get; set; }
    public bool RemoveRowAfterRedaction { get; set; }
}

public class RedactionSourcePage : RedactionSource
{
    public string PageNumberPlaceholder { get; set; }
}

public class RedactionSourceSingleField : RedactionSource
{
    public string FieldId { get; set; }
    public bool RemoveMetadataAfterRedaction { get; set; }
}
