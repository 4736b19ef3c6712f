namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

/// <summary>
/// Maps a source value (field or column) to a target field.
/// </summary>
public class MappingValueModel
{
    public string Source { get; set; }
    public string Target { get; set; }
}
