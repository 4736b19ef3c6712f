namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the Google Drive connector (109) gives them (value, checkedValue,
    /// uncheckedValue, isChecked); each hands on to the ISettings member.
    /// </summary>
    public static class GoogleDriveSettingsExtensions
    {
        public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip,
            ConnectorTextBoxValidations textbox_validation, string value)
            => settings.AddTextSetting(id, display_name, tooltip, textbox_validation, value);

        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip,
            string checkedValue, string uncheckedValue, bool isChecked)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, checkedValue, uncheckedValue, isChecked);
    }
}
