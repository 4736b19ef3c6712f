namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the Dropbox connector (211) gives them (setting_id, text, tooltip,
    /// button_type, validate, checkbox_true_text/checkbox_false_text); each hands on to the ISettings member.
    /// </summary>
    public static class DropboxSettingsExtensions
    {
        public static bool AddBrowseSetting(this ISettings settings, string setting_id, string text, string tooltip, ConnectorBrowseButtons button_type,
            ConnectorEditModes edit_mode, string default_value)
            => settings.AddBrowseSetting(setting_id, text, tooltip, button_type, edit_mode, default_value);

        public static bool AddTextSetting(this ISettings settings, string setting_id, string text, string tooltip, ConnectorTextBoxValidations validate,
            string default_value)
            => settings.AddTextSetting(setting_id, text, tooltip, validate, default_value);

        public static bool AddCheckBoxSetting(this ISettings settings, string setting_id, string text, string tooltip, string checkbox_true_text,
            string checkbox_false_text, bool default_value)
            => settings.AddCheckBoxSetting(setting_id, text, tooltip, checkbox_true_text, checkbox_false_text, default_value);
    }
}
