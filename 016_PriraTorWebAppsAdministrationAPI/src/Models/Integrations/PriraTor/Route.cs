namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Represents an PriraTor route.
/// </summary>
public class Route
{
    /// <summary>
    /// The queue identifier.
    /// </summary>
    public string? Id { get; set; }

    /// <summary>
    /// The queue name.
    /// </summary>
    public string? Name { get; set; }
}
