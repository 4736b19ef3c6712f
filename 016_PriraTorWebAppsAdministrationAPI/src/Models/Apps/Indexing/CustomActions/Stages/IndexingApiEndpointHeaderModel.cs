// Written for the build: one header of the API-endpoint stage (not shipped), as 015's
// IndexingApiEndpointHeaderConfig.
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingApiEndpointHeaderModel
{
    public string? Key { get; set; }
    public string? Value { get; set; }
}
