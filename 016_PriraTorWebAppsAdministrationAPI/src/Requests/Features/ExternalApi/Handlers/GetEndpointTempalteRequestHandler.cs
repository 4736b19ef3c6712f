/*
 * Looks up the connection settings of one external API endpoint by request.EndpointId and returns
 * them as a template. A missing endpoint raises HttpResponseException with 404 Not Found.
 * Otherwise ApiSettingTemplateMapper turns the connection settings into the Settings of a new
 * EndpointTemplateModel.
 */
using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;
using PriraTor.WebApps.ExternalApi;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Features.ExternalApi.Handlers
{
    /// <summary>
    /// Request handler that accepts requests for Connector templates with a given connection ID.
    /// </summary>
    public class GetEndpointTempalteRequestHandler : IRequestHandler<GetEndpointTemplateRequest, EndpointTemplateModel>
    {
        private readonly IExternalApiEndpointService _service;

        public GetEndpointTempalteRequestHandler(IExternalApiEndpointService service)
        {
            _service = service;
        }

        public async Task<EndpointTemplateModel> Handle(GetEndpointTemplateRequest request, CancellationToken cancellationToken)
        {
            var connection = await _service.GetConnectionSettings(request.EndpointId);

            // The handler throws here instead of returning null, so the caller receives a 404
            // status rather than an empty template.
            if (connection == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound, null);
            }

            return new EndpointTemplateModel
            {
                Settings = ApiSettingTemplateMapper.Map(connection)
            };
        }
    }
}
