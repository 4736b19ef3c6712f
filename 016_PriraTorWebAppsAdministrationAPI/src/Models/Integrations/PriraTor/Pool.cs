namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Represents an PriraTor pool configuration.
/// </summary>
public class Pool
{
    /// <summary>
    /// The unique identifier of the pool.
    /// </summary>
    public Guid Id { get; set; }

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
    /// Indicates if the pool is disabled.
    /// </summary>
    public bool Disabled { get; set; }
}
