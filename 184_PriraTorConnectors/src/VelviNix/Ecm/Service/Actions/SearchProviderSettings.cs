namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions;

/// <summary>
/// The settings of the search provider
/// </summary>
internal record SearchProviderSettings
{
    /// <summary>
    /// No range is enforced here; zero or negative values pass through unchanged.
    /// </summary>
    public int MaxResults { get; init; }
}
