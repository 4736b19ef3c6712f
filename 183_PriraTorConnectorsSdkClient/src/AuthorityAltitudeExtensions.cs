using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The settings' Add methods with the parameter names the Authority Altitude connector (202) calls them with.
    /// </summary>
    public static class AuthorityAltitudeSettingsExtensions
    {
        public static bool AddTextSetting(this ISettings settings, string id, string name, string description, ConnectorTextBoxValidations textBoxValidations, string value)
            => settings.AddTextSetting(id, name, description, textBoxValidations, value);

        public static bool AddBrowseSetting(this ISettings settings, string id, string name, string description, ConnectorBrowseButtons buttonStyle, ConnectorEditModes browseEditMode, string value)
            => settings.AddBrowseSetting(id, name, description, buttonStyle, browseEditMode, value);
    }

    /// <summary>
    /// ICustomFields.AddFieldSet from a template with the value not required, as the Authority Altitude connector (202) adds
    /// its further invoice lines.
    /// </summary>
    public static class AuthorityAltitudeCustomFieldsExtensions
    {
        public static IFieldSetDefinition AddFieldSet(this ICustomFields fields, string name, IReadOnlyFieldSetDefinition copy_from_template)
            => fields.AddFieldSet(name, copy_from_template, ValueRequiredTypes.Optional);
    }
}
