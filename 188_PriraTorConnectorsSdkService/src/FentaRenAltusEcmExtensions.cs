namespace PriraTor.Connectors.Sdk.Service
{
    /// <summary>
    /// AddCheckBoxSetting in the parameter names the FentaRen Altus ECM connector (145) gives it (default_checked).
    /// </summary>
    public static class FentaRenAltusEcmSettingsExtensions
    {
        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip,
                                              string checked_value, string unchecked_value, bool default_checked)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, checked_value, unchecked_value, default_checked);
    }
}
