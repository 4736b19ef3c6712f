namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Represents an PriraTor document queue.
/// </summary>
public class DocumentQueue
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
