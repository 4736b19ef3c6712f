using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service
{
    /// <summary>
    /// The chained setting definitions of the Financial Edge NXT connector (174): each adds the setting through the
    /// ISettings member and hands the settings back for the next.
    /// </summary>
    public static class FinancialEdgeNxtSettingsExtensions
    {
        public static ISettings AddTextSetting(this ISettings settings, string setting_name, string display_name, string description)
        {
            settings.AddTextSetting(setting_name, display_name, description);
            return settings;
        }

        public static ISettings AddPasswordSetting(this ISettings settings, string setting_name, string display_name, string description)
        {
            settings.AddPasswordSetting(setting_name, display_name, description);
            return settings;
        }

        public static ISettings AddListSetting(this ISettings settings, string setting_name, string display_name, string description, string default_value,
            IEnumerable<string> values)
        {
            settings.AddListSetting(setting_name, display_name, description, default_value, values);
            return settings;
        }
    }
}
