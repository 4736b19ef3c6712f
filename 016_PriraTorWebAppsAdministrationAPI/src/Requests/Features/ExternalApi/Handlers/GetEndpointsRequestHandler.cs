/*
 * Fetches the endpoints from IExternalApiEndpointService and projects each one into an
 * EndpointSummaryModel. Only Id, Name, Description and Website are kept, and the summaries are
 * returned as an array in the order the service gives them.
 */
using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;
using PriraTor.WebApps.ExternalApi;
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

namespace PriraTor.WebApps.Administration.API.Requests.Features.ExternalApi.Handlers
{
    /// <summary>
    /// Request handler for GetEndpointsRequest requests that returns all endpoints currently 
    /// registered 
    /// </summary>
    public class GetEndpointsRequestHandler : IRequestHandler<GetEndpointsRequest, EndpointSummaryModel[]>
    {
        private readonly IExternalApiEndpointService _externalApiEndpointService;

        public GetEndpointsRequestHandler(IExternalApiEndpointService externalApiEndpointService)
        {
            _externalApiEndpointService = externalApiEndpointService;
        }

        public async Task<EndpointSummaryModel[]> Handle(GetEndpointsRequest request, CancellationToken cancellationToken)
        {
            var endpoints = await _externalApiEndpointService.GetEndpoints();
            // An empty endpoint collection yields an empty array. Any other endpoint fields are
            // not carried into the summary.
            return endpoints.Select(Endpoint => new EndpointSummaryModel
            {
                Id = Endpoint.Id,
                Name = Endpoint.Name,
                Description = Endpoint.Description,                
                Website = Endpoint.Website
            }).ToArray();
        }
    }
}  
