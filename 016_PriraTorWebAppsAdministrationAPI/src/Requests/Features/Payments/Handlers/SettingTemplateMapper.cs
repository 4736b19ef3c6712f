/*
 * Turns a provider's setting definitions into templates that describe each setting to the admin
 * API. The method is an iterator, so each setting is mapped only when the caller enumerates it,
 * and the templates come out one per input in the same order. The concrete subtype picks the
 * template's type: select settings bring their options and show as a dropdown, OAuth settings
 * bring their OAuthType, and any subtype not matched falls back to a plain text type. Id, name,
 * description and the required flag are copied as they are.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using PriraTor.WebApps.Payments;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments.Handlers;

internal static class SettingTemplateMapper
{
    public static IEnumerable<SettingTemplate> Map(IEnumerable<ProviderSetting> configuration)
    {
        foreach (var setting in configuration)
        {
            SettingType type;

            switch (setting)
            {
                case global::PriraTor.WebApps.Payments.Settings.SecretProviderSetting _:
                    type = new SecretSetting();
                    break;
                case global::PriraTor.WebApps.Payments.Settings.SelectProviderSetting select:
                    type = new SelectSetting() { Options = select.Options, Display = SelectDisplayType.Dropdown };
                    break;
                case global::PriraTor.WebApps.Payments.Settings.TextProviderSetting _:
                    type = new TextSetting();
                    break;
                case global::PriraTor.WebApps.Payments.Settings.OAuthProviderSetting config:
                    type = new OAuthSetting { OAuthType = config.OAuthType };
                    break;
                case global::PriraTor.WebApps.Payments.Settings.HtmlProviderSetting _:
                    type = new HtmlSetting();
                    break;
                // Falling back to text means a new setting subtype still yields a template instead
                // of being skipped, unlike InstanceSettingMapper, where unmatched subtypes are
                // dropped.
                default:
                    type = new TextSetting();
                    break;
            }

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
