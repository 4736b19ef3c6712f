/*
 * Returns the settings definitions of one browse action on an integration instance. The provider
 * is resolved for the instance, an action provider is created for the action id without options,
 * and its settings definitions become the template.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

public class GetIntegrationBrowseTemplateQueryHandler
    : IRequestHandler<GetIntegrationBrowseTemplateQuery, IntegrationBrowseTemplate>
{
    private readonly IntegrationProviderResolver _integrationProviderResolver;

    public GetIntegrationBrowseTemplateQueryHandler(IntegrationProviderResolver integrationProviderResolver)
    {
        _integrationProviderResolver = integrationProviderResolver;
    }

    public async Task<IntegrationBrowseTemplate> Handle(
        GetIntegrationBrowseTemplateQuery request,
        CancellationToken cancellationToken)
    {
        var integrationProvider = await _integrationProviderResolver.ForInstance(request.InstanceId, cancellationToken);
        var actionProvider = integrationProvider.BrowseActions.CreateActionProvider(request.ActionId);
        var settings = await actionProvider.SettingsDefinitions(cancellationToken);


        // Only Template is filled; unlike the lookup and search templates, no integration id is
        // set.
        return new IntegrationBrowseTemplate
        {
            Template = settings
        };
    }
}
