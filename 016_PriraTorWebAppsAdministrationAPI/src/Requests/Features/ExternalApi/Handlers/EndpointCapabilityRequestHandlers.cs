// Written for the build: the handlers of the endpoint capability requests that AdministrationExternalApiController
// sends (not shipped), over the endpoints the external API service holds, as the payment provider capability
// handlers.
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;
using PriraTor.WebApps.ExternalApi;
using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using EndpointCapability = PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.EndpointCapability;

namespace PriraTor.WebApps.Administration.API.Requests.Features.ExternalApi.Handlers;

/// <summary>
/// Both handlers look endpoints up by id among all the endpoints the service returns, and answer
/// 404 when the endpoint or the capability is missing.
/// </summary>
internal class EndpointCapabilityRequestHandlers :
    IRequestHandler<GetEndpointCapabilitiesRequest, EndpointCapabilitiesResponse>,
    IRequestHandler<GetEndpointCapabilityTemplateRequest, EndpointCapabilityTemplateResponse>
{
    private readonly IExternalApiEndpointService _service;

    public EndpointCapabilityRequestHandlers(IExternalApiEndpointService service) => _service = service;

    public async Task<EndpointCapabilitiesResponse> Handle(GetEndpointCapabilitiesRequest request, CancellationToken cancellationToken)
    {
        // Throws 404 for an unknown endpoint before any response is built.
        var endpoint = await find(request.EndpointId);
        // An endpoint with null capabilities answers an empty capability list, not an error.
        return new EndpointCapabilitiesResponse
        {
            Endpoint = new EndpointSummaryModel { Id = endpoint.Id, Name = endpoint.Name, Description = endpoint.Description, Website = endpoint.Website },
            Capabilities = (endpoint.Capabilities ?? []).Select(capability => new EndpointCapability
            {
                Id = capability.Id, Name = capability.Name, Description = capability.Description
            }).ToArray()
        };
    }

    public async Task<EndpointCapabilityTemplateResponse> Handle(GetEndpointCapabilityTemplateRequest request, CancellationToken cancellationToken)
    {
        var endpoint = await find(request.EndpointId);
        // Capability ids are compared with ordinal string equality; the first match wins.
        var capability = (endpoint.Capabilities ?? []).FirstOrDefault(c => c.Id == request.CapabilityId)
                         ?? throw new HttpResponseException(HttpStatusCode.NotFound, null);
        // A capability whose GetCapabilitySettings gives null answers an empty settings template;
        // otherwise ApiSettingTemplateMapper builds the template.
        return new EndpointCapabilityTemplateResponse
        {
            EndpointId = endpoint.Id,
            Settings = ApiSettingTemplateMapper.Map(capability.GetCapabilitySettings() ?? []).ToArray()
        };
    }

    /// <summary>
    /// Fetches every endpoint on each call and scans them in order, so the cost grows with the
    /// number of endpoints.
    /// </summary>
    private async Task<IEndpoint> find(string endpointId) =>
        (await _service.GetEndpoints()).FirstOrDefault(endpoint => endpoint.Id == endpointId)
        ?? throw new HttpResponseException(HttpStatusCode.NotFound, null);
}
