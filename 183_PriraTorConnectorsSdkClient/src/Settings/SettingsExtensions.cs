namespace PriraTor.Connectors.Sdk.Client.Settings
{
    /// <summary>
    /// The setting calls in the parameter names the Blackbaud payments connector (238) gives them
    /// (name, description, tooltip, ...); each hands on to the ISettings member of the same name.
    /// </summary>
    public static class SettingsExtensions
    {
        public static bool AddCheckBoxSetting(this ISettings settings, string name, string description, string tooltip,
                                              string checked_value, string unchecked_value)
            => settings.AddCheckBoxSetting(name, description, tooltip, checked_value, unchecked_value);
    }
}
