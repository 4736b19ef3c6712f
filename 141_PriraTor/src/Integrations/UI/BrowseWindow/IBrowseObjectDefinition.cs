namespace PriraTor.Integrations.UI.BrowseWindow;

/// <summary>
///     A UNC browse object description
/// </summary>
public interface IBrowseObjectDefinition
{
    /// <summary>
    ///     The id of the object
    /// </summary>
    int Id { get; }

    /// <summary>
    ///     The name of the object
    /// </summary>
    string Description { get; }
}
