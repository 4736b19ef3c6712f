using PriraTor.WebApps.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

/// <summary>
/// API facade model describing a supported integration type.
/// Derived from the core integration type abstraction to expose UI-relevant capabilities.
/// </summary>
public class IntegrationType : IIntegrationType
{
    /// <summary>
    /// Implements the core integration type contract so the facade can be passed wherever that
    /// abstraction is expected; every capability flag must be set at construction.
    /// </summary>
    public required string Id { get; init; }
    public required string DisplayName { get; init; }
    public required bool Browsable { get; init; }
    public required bool Lookupable { get; init; }
    public required bool Searchable { get; init; }
    public required bool Uploadable { get; init; }
    public required bool SupportsTableQuery { get; init; }
    public required bool SupportsValidation { get; init; }
}
