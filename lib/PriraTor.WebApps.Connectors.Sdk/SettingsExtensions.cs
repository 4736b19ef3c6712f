namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// Setting reads and definitions in the forms the Financial Edge NXT connector (249) calls.
    /// </summary>
    public static class SettingsExtensions
    {
        /// <summary>The setting's value, or the default where the setting is missing or blank.</summary>
        public static string GetValue(this ISettings settings, string id, string default_value)
        {
            var value = settings.Contains(id) ? settings[id].Value : null;
            return string.IsNullOrWhiteSpace(value) ? default_value : value;
        }

        /// <summary>The setting's value, or null where the settings hold no such setting.</summary>
        public static string? GetSettingValue(this ISettings settings, string id) =>
            settings.Contains(id) ? settings[id].Value : null;

        public static bool AddPasswordSetting(this ISettings settings, string id, string displayName, string tooltip, string suggestedValue) =>
            settings.AddPasswordSetting(id, displayName, tooltip, defaultValue: suggestedValue);
    }
}
