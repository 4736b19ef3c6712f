namespace PriraTor.Connectors.Sdk.Service
{
    /// <summary>
    /// Setting calls in the forms the connectors (237, 189) write them; each hands on to the ISettings member.
    /// </summary>
    public static class SettingsExtensions
    {
        /// <summary>
        /// A check box whose values are "true" and "false".
        /// </summary>
        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip, bool defaultChecked)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, "true", "false", defaultChecked);
    }
}
