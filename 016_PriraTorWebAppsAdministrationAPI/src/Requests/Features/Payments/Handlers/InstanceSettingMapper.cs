/*
 * Checks settings sent in a request against a provider's setting template and turns them into
 * settings ready to store. The loop runs over the template, so the output follows template order,
 * and provided values whose Id is in no template entry are ignored. A required template setting
 * with no provided value aborts the whole mapping with a 400, while a missing optional one is just
 * skipped. When an Id is sent more than once, the first value wins. The concrete template subtype
 * decides whether the stored setting is flagged Secret or Encoded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Payments.Settings;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using Serilog;
using SettingValue = PriraTor.WebApps.Administration.API.Models.Features.Payments.SettingValue;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments.Handlers;

internal class InstanceSettingMapper
{
    private static readonly ILogger Logger = Log.ForContext<InstanceSettingMapper>();

	public static ProviderSetting[] MapSettings(IEnumerable<SettingValue> settings, PriraTor.WebApps.Payments.ProviderSetting[] template)
	{
		Logger.Debug("Checking, and mapping settings from template for persistance");
		// Verbose level with destructuring, so the whole template is only written when verbose
		// logging is switched on.
		Logger.Verbose("Template: {@template}", template);

        List<ProviderSetting> instanceSettings = new List<ProviderSetting>();
		

		foreach (PriraTor.WebApps.Payments.ProviderSetting setting in template)
		{
			// Ids are compared with plain equality, so any difference in case or spelling counts
			// as not provided.
			List<SettingValue> providedValues = settings.Where(s => s.Id == setting.Id).ToList();

			// Throwing here stops the mapping at once; nothing built so far is returned. Example:
			// template [A required, B optional] with only B provided throws a BadRequest while
			// processing A.
			if (providedValues.Count == 0 && setting.Required)
			{
				Logger.Error("Required setting {settingId} not provided in request", setting.Id);
				throw new HttpResponseException(HttpStatusCode.BadRequest);
			}

			if (providedValues.Count == 0)
			{
				Logger.Debug("Optional setting {settingId} not provided in request", setting.Id);
				continue;
			}

			// Duplicates only trigger a warning. Example: A sent with [x] and then [y] stores [x].
			if (providedValues.Count > 1)
			{
				Logger.Warning("Mulitple settings with Id {settingId} provided. Using first provided", setting.Id);
			}

			// The whole string array of the first match is kept, so one setting can carry several
			// values.
			string[] value = providedValues.First().Value;

			// There is no default branch, so a template setting of any subtype not listed here
			// adds nothing to the output, even if it was required and provided.
			switch (setting)
			{
				// Only the secret subtype sets Secret to true.
				case global::PriraTor.WebApps.Payments.Settings.SecretProviderSetting secret:
					instanceSettings.Add(new ProviderSetting()
					{
						Id = secret.Id,
						Secret = true,
						Values = value,
						Encoded = false
					});
					break;
                case global::PriraTor.WebApps.Payments.Settings.SelectProviderSetting sl:
					instanceSettings.Add(new ProviderSetting()
					{
						Id = sl.Id,
						Secret = false,
						Values = value,
						Encoded = false
					});
					break;
                case global::PriraTor.WebApps.Payments.Settings.TextProviderSetting txt:
					instanceSettings.Add(new ProviderSetting()
					{
						Id = txt.Id,
						Secret = false,
						Values = value,
						Encoded = false
					});
					break;
                case global::PriraTor.WebApps.Payments.Settings.OAuthProviderSetting oau:
					instanceSettings.Add(new ProviderSetting()
					{
						Id = oau.Id,
						Secret = false,
						Values = value,
						Encoded = false
					});
					break;
                // Only the HTML subtype sets Encoded to true; every other branch stores its values
                // with Encoded false.
                case global::PriraTor.WebApps.Payments.Settings.HtmlProviderSetting html:
					instanceSettings.Add(new ProviderSetting()
					{
						Id = html.Id,
						Secret = false,
						Values = value,
						Encoded = true
					});
					break;
			}
        }

		return instanceSettings.ToArray();
	}
}
