/*
 * Settings for the "api-endpoint" stage: the HTTP method, URL, body and body type as strings, an
 * optional header list, and a ParseResponseAsJson flag that defaults to false.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionApiEndpointStage : IndexingCustomActionStage
{
    public string? HttpMethod { get; set; }
    public string? EndpointUrl { get; set; }
    public List<IndexingApiEndpointHeaderModel>? Headers { get; set; }
    public string? Body { get; set; }
    public string? BodyType { get; set; }
    public bool ParseResponseAsJson { get; set; }
}
