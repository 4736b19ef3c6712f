/*
 * Fetches the default upload properties for one integration action from the integration service
 * and maps them onto the API's IntegrationUploadTemplate.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;

using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class GetIntegrationUploadTemplateHandler : IRequestHandler<GetIntegrationUploadTemplate, IntegrationUploadTemplate>
{
    private readonly IIntegrationService _integrations;

    public GetIntegrationUploadTemplateHandler(IIntegrationService integrations)
    {
        _integrations = integrations;
    }

    public async Task<IntegrationUploadTemplate> Handle(GetIntegrationUploadTemplate request, CancellationToken cancellationToken)
    {
        // Both filter context and client authorisation are passed as null; the casts give var a
        // type, which a bare null cannot. Unlike the custom-template handler, no session is
        // consulted.
        var filterContext = (Util.Filter.IFilterContext) null;
        var clientAuthorisation = (IntegrationServices.Client.ClientAuthorisation) null;
        var defaultProperties = await _integrations.GetUploadDefaultPropertiesTemplate(request.IntegrationId, filterContext, clientAuthorisation, request.ActionId, cancellationToken);

        // Several names change in the mapping: CustomSettings becomes Custom, UploadSettings
        // becomes Upload and AllowUserFields becomes AllowUser.
        return new IntegrationUploadTemplate
        {
            InstanceId = defaultProperties.InstanceId,
            BuiltIn = defaultProperties.BuiltIn,
            Custom = defaultProperties.CustomSettings,
            Upload = defaultProperties.UploadSettings,
            AllowUser = defaultProperties.AllowUserFields,
            FieldTypes = defaultProperties.FieldTypes
        };
    }
}
