// Written for the build: the resolver that 016, 024, 051, 056 and 089 take to reach an integration
// instance's provider, and that 089's ConnectorsModule registers; it was not shipped. It asks each
// registered IIntegrationProviderFactory (connectors, BRILELIN) in turn, as IIntegrationProviderFactory asks.
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Integrations;

/// <summary>
/// Finds the provider of an integration instance among the registered provider factories.
/// </summary>
public class IntegrationProviderResolver
{
    private readonly IEnumerable<IIntegrationProviderFactory> _factories;

    public IntegrationProviderResolver(IEnumerable<IIntegrationProviderFactory> factories)
    {
        _factories = factories;
    }

    /// <summary>
    /// Creates the provider of the instance with the first factory that can create it.
    /// </summary>
    /// <exception cref="IntegrationNotFoundException">No factory knows the instance.</exception>
    public Task<IIntegrationProvider> ForInstance(Guid instanceId, CancellationToken cancellationToken = default)
    {
        var factory = _factories.FirstOrDefault(f => f.CanCreate(instanceId));
        if (factory == null)
        {
            throw new IntegrationNotFoundException([$"Integration instance {instanceId} was not found."]);
        }

        return factory.CreateAsync(instanceId, cancellationToken);
    }
}
