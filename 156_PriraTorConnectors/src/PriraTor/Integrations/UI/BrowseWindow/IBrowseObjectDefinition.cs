namespace PriraTor.Integrations.UI.BrowseWindow;

/// <summary>
/// Represents an object scope for repository browse n search operations
/// </summary>
public interface IBrowseObjectDefinition
{
    /// <summary>
    /// Gives an object scope a numeric id and a text description.
    /// </summary>
    int Id { get; }
    string Description { get; }
}
