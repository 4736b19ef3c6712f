/*
 * Returns the settings definitions of one table query action on an integration instance. The
 * provider is resolved for the instance, an action provider is created for the action id without
 * options, and its definitions are returned as an array.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

public sealed class GetIntegrationTableQueryTemplateQueryHandler
    : IRequestHandler<GetIntegrationTableQueryTemplateQuery, IntegrationTableQueryTemplate>
{
    private readonly IntegrationProviderResolver _integrationProviderResolver;

    public GetIntegrationTableQueryTemplateQueryHandler(IntegrationProviderResolver integrationProviderResolver)
    {
        _integrationProviderResolver = integrationProviderResolver;
    }

    public async Task<IntegrationTableQueryTemplate> Handle(
        GetIntegrationTableQueryTemplateQuery request,
        CancellationToken cancellationToken)
    {
        var integrationProvider = await _integrationProviderResolver.ForInstance(request.InstanceId, cancellationToken);
        var actionProvider = integrationProvider.TableQueryActions.CreateActionProvider(request.ActionId);
        var settings = await actionProvider.SettingsDefinitions(cancellationToken);

        // ToArray copies the definitions into a new array, so the response holds a fixed list
        // rather than the sequence returned by the action provider.
        return new IntegrationTableQueryTemplate
        {
            SettingsDefinitions = settings.ToArray()
        };
    }
}
