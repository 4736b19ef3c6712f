namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the Google Drive connector (109) gives them (checkedValue, uncheckedValue,
    /// isChecked; its text setting's value: is AuthorityAltitudeSettingsExtensions'); each hands on to the ISettings member.
    /// </summary>
    public static class GoogleDriveSettingsExtensions
    {
        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip,
            string checkedValue, string uncheckedValue, bool isChecked)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, checkedValue, uncheckedValue, isChecked);
    }
}
