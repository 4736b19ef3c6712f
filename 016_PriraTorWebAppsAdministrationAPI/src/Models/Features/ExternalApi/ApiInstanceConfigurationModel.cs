/*
 * Full configuration of one API instance: its ids, name, optional description and settings. Each
 * setting is this namespace's SettingValue, which holds a single string value.
 */
using System.Text.Json.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;

public class ApiInstanceConfigurationModel
{
    public string Id { get; set; }
    public string EndpointId { get; set; }
    public string Name { get; set; }
    public string? Description { get; set; }
    public SettingValue[] Settings { get; set; }
}
