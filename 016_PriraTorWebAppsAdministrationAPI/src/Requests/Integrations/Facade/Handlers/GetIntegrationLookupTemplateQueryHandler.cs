/*
 * Returns the settings definitions of one lookup action on an integration instance. The provider
 * is resolved for the instance, an action provider is created for the action id without options,
 * and its settings definitions become the template.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

public class GetIntegrationLookupTemplateQueryHandler
    : IRequestHandler<GetIntegrationLookupTemplateQuery, IntegrationLookupTemplate>
{
    private readonly IntegrationProviderResolver _integrationProviderResolver;

    public GetIntegrationLookupTemplateQueryHandler(IntegrationProviderResolver integrationProviderResolver)
    {
        _integrationProviderResolver = integrationProviderResolver;
    }

    public async Task<IntegrationLookupTemplate> Handle(
        GetIntegrationLookupTemplateQuery request,
        CancellationToken cancellationToken)
    {
        var integrationProvider = await _integrationProviderResolver.ForInstance(request.InstanceId, cancellationToken);
        var actionProvider = integrationProvider.LookupActions.CreateActionProvider(request.ActionId);
        var settings = await actionProvider.SettingsDefinitions(cancellationToken);

        // The instance id from the request is echoed back as IntegrationId alongside the template.
        return new IntegrationLookupTemplate
        {
            IntegrationId = request.InstanceId,
            Template = settings
        };
    }
}
