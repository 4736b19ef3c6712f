/*
 * Session context that names the firm, matter, card and document by string GUIDs, each paired with
 * a JSON payload, plus a default file id.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SessionExecutionContext
{
    [DataMember(Name = "firmGUID", EmitDefaultValue = false)]
    public string? FirmGUID { get; set; }

    /// <summary>
    /// Typed as object, so what a deserialized value becomes depends on the serializer in use;
    /// readers must not assume a concrete type.
    /// </summary>
    [DataMember(Name = "firmJSON", EmitDefaultValue = false)]
    public object? FirmJSON { get; set; }

    [DataMember(Name = "matterGUID", EmitDefaultValue = false)]
    public string? MatterGUID { get; set; }

    [DataMember(Name = "matterJSON", EmitDefaultValue = false)]
    public object? MatterJSON { get; set; }

    [DataMember(Name = "cardGUID", EmitDefaultValue = false)]
    public string? CardGUID { get; set; }

    [DataMember(Name = "cardJSON", EmitDefaultValue = false)]
    public object? CardJSON { get; set; }

    [DataMember(Name = "documentGUID", EmitDefaultValue = false)]
    public string? DocumentGUID { get; set; }

    /// <summary>
    /// Unlike the other payload members this one is a string, so the document payload travels as
    /// text.
    /// </summary>
    [DataMember(Name = "documentJSON", EmitDefaultValue = false)]
    public string? DocumentJSON { get; set; }

    [DataMember(Name = "defaultFileId", EmitDefaultValue = false)]
    public string? DefaultFileId { get; set; }
}
