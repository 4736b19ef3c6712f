// Written for the build: the external API counterparts of the payment settings mappers (SettingTemplateMapper,
// InstanceSettingMapper), which the endpoint template and instance update handlers call and which were not
// shipped.
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;
using PriraTor.WebApps.ExternalApi.Settings;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using Serilog;
using ApiSettingValue = PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.SettingValue;
using StoredSetting = PriraTor.WebApps.Administration.ExternalApi.EndpointSetting;

namespace PriraTor.WebApps.Administration.API.Requests.Features.ExternalApi.Handlers;

/// <summary>
/// Turns an endpoint's setting definitions into the templates shown to administrators.
/// </summary>
internal static class ApiSettingTemplateMapper
{
    public static IEnumerable<SettingTemplate> Map(IEnumerable<EndpointSetting> configuration)
    {
        foreach (var setting in configuration)
        {
            SettingType type = setting switch
            {
                SecretEndpointSetting => new SecretSetting(),
                SelectEndpointSetting select => new SelectSetting { Options = select.Options, Display = SelectDisplayType.Dropdown },
                _ => new TextSetting()
            };

            yield return new SettingTemplate
            {
                Id = setting.Id,
                Name = setting.Name,
                Description = setting.Description,
                Required = setting.Required,
                Type = type
            };
        }
    }
}

/// <summary>
/// Checks submitted setting values against an endpoint's settings and turns them into the stored settings;
/// only ids the endpoint defines are kept, in its order, and a missing required one is a bad request.
/// </summary>
internal static class ApiInstanceSettingMapper
{
    private static readonly ILogger Logger = Log.ForContext(typeof(ApiInstanceSettingMapper));

    public static StoredSetting[] MapSettings(IEnumerable<ApiSettingValue> settings, IEnumerable<EndpointSetting> template)
    {
        var values = (settings ?? []).ToList();
        var stored = new List<StoredSetting>();
        foreach (var setting in template ?? [])
        {
            var provided = values.FirstOrDefault(value => value.Id == setting.Id);
            if (provided == null)
            {
                if (setting.Required)
                {
                    Logger.Error("Required setting {settingId} not provided in request", setting.Id);
                    throw new HttpResponseException(HttpStatusCode.BadRequest);
                }

                continue;
            }

            stored.Add(new StoredSetting
            {
                Id = setting.Id,
                Value = provided.Value,
                Values = [provided.Value],
                Secret = setting is SecretEndpointSetting
            });
        }

        return stored.ToArray();
    }
}
