namespace PriraTor.Connectors.Sdk.Service
{
    /// <summary>AddTextSetting with the names the Xero connector's service lookups (138) give (name/description/validations).</summary>
    public static class XeroSettingsExtensions
    {
        public static bool AddTextSetting(this ISettings settings, string name, string display_name, string description, TextBoxValidations validations, string default_value) =>
            settings.AddTextSetting(name, display_name, description, validations, default_value);
    }
}
