/*
 * Fetches the browse template for one integration action from the integration service and wraps
 * its template items in the API's IntegrationBrowseTemplate response.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class GetIntegrationBrowseTemplateQueryHandler : IRequestHandler<GetIntegrationBrowseTemplateQuery, IntegrationBrowseTemplate>
{
    private readonly IIntegrationService _integrations;
        
    public GetIntegrationBrowseTemplateQueryHandler(IIntegrationService integrations)
    {
        _integrations = integrations;
    }

    public async Task<IntegrationBrowseTemplate> Handle(GetIntegrationBrowseTemplateQuery request, CancellationToken cancellationToken)
    {
        var browseTemplate = await _integrations.GetBrowseTemplate(request.IntegrationId, request.ActionId, cancellationToken);
            
        // Only Template is carried into the response, copied to a new array; a null Template would
        // make ToArray throw ArgumentNullException.
        return new IntegrationBrowseTemplate {
            Template = browseTemplate.Template.ToArray(),
        };
    }
}
