namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the Financial Edge NXT connector (174) gives them; each hands on to
    /// the ISettings member.
    /// </summary>
    public static class FinancialEdgeNxtSettingsExtensions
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
