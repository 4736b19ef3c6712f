namespace PriraTor.WebApps.Indexing.Processing.Shared.IdentifyInfo;

/// <summary>
/// Represents an identified entity with start and end position, entity type, and score.
/// </summary>
public class IdentifiedEntity
{
    /// <summary>
    /// Gets or sets the start position of the identified entity.
    /// </summary>
    public Int32 start { get; set; }

    /// <summary>
    /// Gets or sets the end position of the identified entity.
    /// </summary>
    public Int32 end { get; set; }

    /// <summary>
    /// Gets or sets the type of the identified entity.
    /// </summary>
    public String entity_type { get; set; }

    /// <summary>
    /// Gets or sets the score of the identified entity.
    /// </summary>
    public Double score { get; set; }
}
