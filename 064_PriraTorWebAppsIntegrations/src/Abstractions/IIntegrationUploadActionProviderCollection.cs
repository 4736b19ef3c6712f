/*
 * Unlike the other action collections, CreateActionProvider here is declared with a non-nullable
 * return.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationUploadActionProviderCollection
{
    IIntegrationUploadActionProvider CreateActionProvider(string actionId, IntegrationOptions? options = null);
    
    Task<IReadOnlyList<ActionInfo>> GetActionsInfo(CancellationToken cancellationToken);
}
