/*
 * Lists what an endpoint offers: the endpoint's summary and its capabilities, each with an id, a
 * name and an optional description.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;

public class EndpointCapabilitiesResponse
{
    public EndpointSummaryModel Endpoint { get; set; } 
    public EndpointCapability[] Capabilities { get; set; }
}

public class EndpointCapability
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string? Description { get; set; }
}
