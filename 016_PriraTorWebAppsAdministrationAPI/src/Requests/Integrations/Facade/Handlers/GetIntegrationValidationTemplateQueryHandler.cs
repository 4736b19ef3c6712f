/*
 * Returns the settings definitions for one validation action of an integration instance. It
 * resolves the integration, creates that action's provider without options, and wraps the
 * definitions in the template model.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

public class GetIntegrationValidationTemplateQueryHandler(IntegrationProviderResolver integrationProviderResolver) 
    : IRequestHandler<GetIntegrationValidationTemplateQuery, IntegrationValidationTemplate>
{
    private readonly IntegrationProviderResolver _integrationProviderResolver = integrationProviderResolver;
    public async Task<IntegrationValidationTemplate> Handle(GetIntegrationValidationTemplateQuery request, CancellationToken cancellationToken)
    {
        var integration = await _integrationProviderResolver.ForInstance(request.InstanceId, cancellationToken);
        // SettingsDefinitions is called without await, and its return value is stored in the
        // response as it is.
        var settings = integration.ValidationActions.CreateActionProvider(request.ActionId, null)
            .SettingsDefinitions(cancellationToken);
        
        return new IntegrationValidationTemplate
        {
            SettingsDefinitions = settings
        };
    }
}
