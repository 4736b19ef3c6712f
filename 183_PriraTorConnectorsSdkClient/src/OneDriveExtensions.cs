namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the OneDrive connector (137) gives them (a browse setting's
    /// defaultValue without a button type, the check box's is_checked_on/off_int_value); each hands on to the
    /// ISettings member.
    /// </summary>
    public static class OneDriveSettingsExtensions
    {
        public static bool AddBrowseSetting(this ISettings settings, string id, string display_name, string tooltip, string defaultValue)
            => settings.AddBrowseSetting(id, display_name, tooltip, ConnectorBrowseButtons.CustomBrowseButton, ConnectorEditModes.FreeFormEntry, defaultValue);

        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip,
                                              string is_checked_on_int_value, string is_checked_off_int_value)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, is_checked_on_int_value, is_checked_off_int_value);
    }
}
