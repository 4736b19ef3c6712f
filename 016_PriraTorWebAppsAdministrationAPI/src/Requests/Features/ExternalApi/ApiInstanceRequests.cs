// Written for the build: the external API requests that AdministrationExternalApiController sends and that
// were not shipped beside the update, remove and template ones.
using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.ExternalApi;

/// <summary>
/// Lists the external API instances that are not marked deleted, as summaries.
/// </summary>
public class GetApiInstancesRequest : IRequest<ApiInstanceSummaryModel[]>
{
}

/// <summary>
/// Wraps the new instance's endpoint, name, description and settings; the handler answers the
/// stored configuration.
/// </summary>
public class CreateApiInstanceRequest : IRequest<ApiInstanceConfigurationModel>
{
    public CreateApiInstanceRequest(CreateApiInstanceModel apiInstance) => ApiInstance = apiInstance;

    public CreateApiInstanceModel ApiInstance { get; }
}

/// <summary>
/// The handler answers 404 for an unknown or deleted instance.
/// </summary>
public class GetApiInstanceRequest : IRequest<ApiInstanceConfigurationModel>
{
    public GetApiInstanceRequest(Guid apiInstanceId) => ApiInstanceId = apiInstanceId;

    public Guid ApiInstanceId { get; }
}

/// <summary>
/// EndpointId is compared exactly with the ids of the endpoints that the external API service
/// returns.
/// </summary>
public class GetEndpointCapabilitiesRequest : IRequest<EndpointCapabilitiesResponse>
{
    public GetEndpointCapabilitiesRequest(string endpointId) => EndpointId = endpointId;

    public string EndpointId { get; }
}

/// <summary>
/// Both ids must match: an unknown endpoint or capability gives 404.
/// </summary>
public class GetEndpointCapabilityTemplateRequest : IRequest<EndpointCapabilityTemplateResponse>
{
    public GetEndpointCapabilityTemplateRequest(string endpointId, string capabilityId)
    {
        EndpointId = endpointId;
        CapabilityId = capabilityId;
    }

    public string EndpointId { get; }
    public string CapabilityId { get; }
}
