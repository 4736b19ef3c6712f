namespace PriraTor.Connectors.Sdk.Service
{
    /// <summary>
    /// AddTextSetting in the form the TalnoRel connector (142) calls it: the validation and the initial value named.
    /// </summary>
    public static class TalnoRelSettingsExtensions
    {
        public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip,
            TextBoxValidations validation, string initial_value)
            => settings.AddTextSetting(id, display_name, tooltip, validation, initial_value);
    }
}
