/*
 * Returns the default upload template for one action of an integration instance. It resolves the
 * integration and asks that action's provider for its default properties. The result is then
 * reshaped into the API model.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;
using PriraTor.WebApps.Integrations;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

public class GetIntegrationUploadTemplateHandler(IntegrationProviderResolver integrationProviderResolver) 
    : IRequestHandler<GetIntegrationUploadTemplate, IntegrationUploadTemplate>
{
    private readonly IntegrationProviderResolver _integrationProviderResolver = integrationProviderResolver;
    public async Task<IntegrationUploadTemplate> Handle(GetIntegrationUploadTemplate request, CancellationToken cancellationToken)
    {
        var integration = await _integrationProviderResolver.ForInstance(request.InstanceId, cancellationToken);
        // The provider is created with null options, because no filter or authorisation context is
        // built for reading defaults.
        var defaults = await integration.UploadActions
            .CreateActionProvider(request.ActionId, null)
            .GetUploadDefaultPropertiesTemplate(cancellationToken);
        
        // InstanceId comes from the defaults, TypeId from the resolved integration, and ActionId
        // from the request. Null Fields or Templates become empty arrays, while a null Settings
        // stays null.
        return new IntegrationUploadTemplate
        {
            InstanceId = defaults.InstanceId,
            TypeId = integration.TypeId,
            ActionId = request.ActionId,
            Fields = defaults.Fields?.Select(UploadMetadataItemMapper.Map).ToArray() ?? [],
            Settings = defaults.Settings?.ToArray(),
            AllowUser = defaults.AllowUserFields,
            Templates = defaults.Templates?.Select(UploadMetadataItemMapper.Map).ToArray() ?? [],
            FieldTypes = defaults.FieldTypes,
            
        };
    }
}
