namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Payload used to create or update an PriraTor pool.
/// </summary>
public class UpdatePoolPayload
{
    /// <summary>
    /// The name of the pool.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// The description of the pool.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// An array of instance identifiers that are members of the pool.
    /// </summary>
    public Guid[]? Members { get; set; }

    /// <summary>
    /// Indicates if the pool is enabled.
    /// </summary>
    public bool Enabled { get; set; }
}
