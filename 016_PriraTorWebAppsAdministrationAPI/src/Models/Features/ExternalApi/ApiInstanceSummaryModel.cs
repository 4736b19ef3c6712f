/*
 * Summary of one API instance for listing: its id, name, enabled flag, endpoint id and optional
 * description.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;

public class ApiInstanceSummaryModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public string EndpointId { get; set; }
    public string? Description { get; set; }
}
