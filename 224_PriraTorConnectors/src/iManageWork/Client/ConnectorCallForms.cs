using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.iManageWork.Client
{
    /// <summary>
    /// The named-argument forms in which this connector adds its connection settings
    /// (label:, hint:, textBoxValidation:, values:), handed on to the SDK's ISettings.
    /// </summary>
    internal static class ConnectorCallForms
    {
        public static bool AddListSetting(this ISettings settings, string id, string label, string hint, string default_value, IEnumerable<string> values)
            => settings.AddListSetting(id, label, hint, ConnectorEditModes.GuidedEntry, default_value, values);

        public static bool AddTextSetting(this ISettings settings, string id, string label, string hint, ConnectorTextBoxValidations textBoxValidation, string default_value)
            => settings.AddTextSetting(id, label, hint, textBoxValidation, default_value);

        public static bool AddPasswordSetting(this ISettings settings, string id, string label, string hint)
            => settings.AddPasswordSetting(id, label, hint);
    }
}

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
    /// <summary>
    /// The named-argument forms the browse actions use (validation:, value:, toolTip:).
    /// </summary>
    internal static class ActionCallForms
    {
        public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip, ConnectorTextBoxValidations validation = ConnectorTextBoxValidations.NoValidation, string value = "")
            => settings.AddTextSetting(id, display_name, tooltip, validation, value);

        public static bool AddBrowseSetting(this ISettings settings, string id, string display_name, string toolTip)
            => settings.AddBrowseSetting(id, display_name, toolTip);
    }
}
