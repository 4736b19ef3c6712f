namespace PriraTor.WebApps.Pages;

/// <summary>
///     Base class used for describing metadata fields
/// </summary>
public abstract class MetadataDefinitionModel
{
    /// <summary>
    /// Concrete kinds are single, object and collection definitions, told apart when the JSON is
    /// read.
    /// </summary>
    protected MetadataDefinitionModel()
    {
    }

    /// <summary>
    ///     Unique identifier of the metadata item.
    /// </summary>
    public string Id { get; set; }
}
