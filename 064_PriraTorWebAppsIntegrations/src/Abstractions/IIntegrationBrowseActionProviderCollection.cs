/*
 * Creates browse actions by id; the nullable return lets an unknown id yield no provider.
 * GetActionsInfo describes the actions on offer.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationBrowseActionProviderCollection
{
    IIntegrationBrowseActionProvider? CreateActionProvider(string actionId, IntegrationOptions? options = null);

    Task<IReadOnlyList<ActionInfo>> GetActionsInfo(CancellationToken cancellationToken);
}
