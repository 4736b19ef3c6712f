using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;

using Newtonsoft.Json;

namespace PriraTor.WebApps.Indexing.Domain.Item;

/// <summary>
/// Sets the color of the note as displayed on the UI
/// </summary>
public enum NotePriority
{
    Hidden,
    Information,
    Success,
    Warning,
    Danger,
    // The download-link pre-processing stage's (056) name for the lowest priority that is shown.
    Low = Information,
}

/// <summary>
/// Content of a note attached to an item.
/// </summary>
public class NoteContent
{
    public string Title { get; set; }
    
    public string Message { get; set; }
    
    public string Type { get; set; }
    
    public string Icon { get; set; }
    
    /// <summary>
    /// The converter is needed to deserialize the interface. It may be null.
    /// </summary>
    [JsonConverter(typeof(MetadataConverter))]
    public IMetadataCollection Metadata { get; set; }

    /// <summary>
    /// Defaults to Hidden (value 0) when not set.
    /// </summary>
    public NotePriority Priority { get; set; }
}
