/*
 * Lists the upload actions available for the instance's integration type and hands out an
 * UploadActionProvider per action id, all sharing this collection's instance and client.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Abstractions;

namespace PriraTor.WebApps.Integrations.BRILELIN.Actions;

internal class UploadActionProviderCollection : IIntegrationUploadActionProviderCollection
{
    private readonly IIntegrationInstance _instance;
    private readonly IIntegrationServicesClient _client;

    public UploadActionProviderCollection(IIntegrationInstance instance, IIntegrationServicesClient client)
    {
        _instance = instance;
        _client = client;
    }

    /// <summary>
    /// A new provider is built on each call and nothing is cached, so options passed here apply
    /// only to that provider.
    /// </summary>
    public IIntegrationUploadActionProvider CreateActionProvider(string actionId, IntegrationOptions? options = null) => new UploadActionProvider(_instance, actionId, _client, options);

    public async Task<IReadOnlyList<ActionInfo>> GetActionsInfo(CancellationToken cancellationToken)
    {
        var result = await _client.GetUploadActionsAsync(_instance.Type.Id, cancellationToken: cancellationToken);
        return result;
    }
}
