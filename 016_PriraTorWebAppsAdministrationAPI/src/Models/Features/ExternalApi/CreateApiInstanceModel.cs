/*
 * Request to create an API instance for an endpoint, with a name, an optional description and
 * single-value settings.
 */
using System.Text.Json.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;

public class CreateApiInstanceModel
{
    public string Name { get; set; }
    public string? Description { get; set; }
    public string EndpointId { get; set; }
    public SettingValue[] Settings { get; set; }
}
