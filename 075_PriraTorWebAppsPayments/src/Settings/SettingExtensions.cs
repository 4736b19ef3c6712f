/*
 * Looks up setting values by Id and takes the first match. GetSettingValue reads the first entry
 * of Values, never Value, decodes it from Base64 when Encoded is set, and returns null when the
 * setting is missing.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Payments.Settings;

public static class SettingExtensions
{
	public static SettingValue GetSetting(this IEnumerable<SettingValue> settings, string settingId)
	{
		return settings.FirstOrDefault(s => s.Id == settingId);
	}

	public static string GetSettingValue(this IEnumerable<SettingValue> settings, string settingId)
	{
		var setting = settings.GetSetting(settingId);

		if (setting?.Encoded == true)
		{
			return Util.Encoding.Base64Helpers.FromBase64(setting?.Values?.FirstOrDefault());
		}
		else
		{
			return setting?.Values?.FirstOrDefault();
		}
	}
}
