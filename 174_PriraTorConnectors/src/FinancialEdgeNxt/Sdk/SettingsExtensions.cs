using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.FinancialEdgeNxt
{
    /// <summary>
    /// Missing from the shipped part: the setting calls in the parameter names this connector gives them; each hands on
    /// to the SDK's ISettings member. They stand in the connector's namespace: another connector's extension of the same
    /// parameter types would make its positional calls ambiguous.
    /// </summary>
    internal static class SettingsExtensions
    {
        /// <summary>The check box's bool (named multisetting there) is its default state.</summary>
        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip, string checked_value,
            string unchecked_value, bool multisetting)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, checked_value, unchecked_value, checked_by_default: multisetting);

        /// <summary>The browse setting's initial value.</summary>
        public static bool AddBrowseSetting(this ISettings settings, string id, string display_name, string tooltip, string value)
            => settings.AddBrowseSetting(id, display_name, tooltip, default_value: value);
    }
}
