namespace PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

/// <summary>
/// Filter used to specify which integration instances are requested by UI pages.
/// </summary>
public class IntegrationInstancesFilter
{
    /// <summary>
    /// Required actions that any returned instance must support (e.g. lookup, search, upload, etc.).
    /// </summary>
    public required IReadOnlyList<IntegrationActionTypes> SupportsActionTypes { get; init; }
}
