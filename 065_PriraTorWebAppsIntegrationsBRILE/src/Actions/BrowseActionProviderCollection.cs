/*
 * Gives access to the browse actions of one integration instance: it lists the actions for the
 * instance's type and creates a BrowseActionProvider for a chosen action id, sharing the instance
 * and client passed in here.
 */
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN.Actions;

/// <summary>
///     BrowseActionProvider collection for an instance
/// </summary>
internal class BrowseActionProviderCollection : IIntegrationBrowseActionProviderCollection
{
    private readonly IIntegrationInstance _instance;
    private readonly IntegrationClient.IIntegrationServicesClient _client;

    public BrowseActionProviderCollection(IIntegrationInstance instance, IntegrationClient.IIntegrationServicesClient client)
    {
        _instance = instance;
        _client = client;
    }

    public IIntegrationBrowseActionProvider CreateActionProvider(string actionId,
        IntegrationOptions options = null)
    {
        // Builds a new provider on each call; options left null make each request send an empty
        // client authorisation and unfiltered settings.
        return new BrowseActionProvider(_instance, actionId, _client, options);
    }

    public async Task<IReadOnlyList<IntegrationClient.ActionInfo>> GetActionsInfo(
        CancellationToken cancellationToken)
    {
        return await _client.GetBrowseActionsAsync(_instance.Type.Id, null, cancellationToken);
    }
}
