/*
 * Short description of an endpoint: its id, name, optional description and website.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;

public class EndpointSummaryModel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string? Description { get; set; }
    public string Website { get; set; }
}
