/*
 * Lists the lookup actions for the instance's type and creates a LookupActionProvider, bound to
 * this instance and client, for a given action id.
 */
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN.Actions;

/// <summary>LookupActionProviders for an instance</summary>
internal class LookupActionProviderCollection : IIntegrationLookupActionProviderCollection
{
    private readonly IIntegrationInstance _instance;
    private readonly IntegrationClient.IIntegrationServicesClient _client;

    public LookupActionProviderCollection(IIntegrationInstance instance, IntegrationClient.IIntegrationServicesClient client)
    {
        _instance = instance;
        _client = client;
    }

    public IIntegrationLookupActionProvider CreateActionProvider(string actionId, IntegrationOptions options = null)
    {
        // Builds a new provider per call; null options mean no filters, no overrides and an empty
        // client authorisation in each request.
        return new LookupActionProvider(_instance, actionId, _client, options);
    }

    public async Task<IReadOnlyList<IntegrationClient.ActionInfo>> GetActionsInfo(
        CancellationToken cancellationToken)
    {
        return await _client.GetLookupActionsAsync(_instance.Type.Id, null, cancellationToken);
    }
}
