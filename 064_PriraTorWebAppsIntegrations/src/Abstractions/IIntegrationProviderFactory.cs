/*
 * CanCreate reports whether this factory handles an integration instance id; CreateAsync builds
 * that instance's provider asynchronously.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationProviderFactory
{
    bool CanCreate(Guid instanceId);

    Task<IIntegrationProvider> CreateAsync(Guid instanceId, CancellationToken cancellationToken);
}
