/*
 * Converts a connector SDK setting definition into the integration services client Setting. Plain
 * fields are copied directly, and the two enum fields are translated member by member through
 * private switch overloads.
 */
using PriraTor.IntegrationServices.Client;
using ConnectorsSdk = PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

internal static class SettingDefinitionMapper
{
    /// <summary>
    /// TextBoxValidation and SettingEditor go through the enum overloads below, so an SDK value
    /// they don't list makes this whole map throw; other properties are assigned as they are.
    /// </summary>
    public static Setting Map(ConnectorsSdk.ISetting settingDefinition)
    {
        return new Setting
        {
            Id = settingDefinition.Id,
            TextBoxValidation = Map(settingDefinition.TextBoxValidation),
            CheckedValue = settingDefinition.CheckedValue,
            DefaultValue = settingDefinition.DefaultValue,
            DisplayName = settingDefinition.DisplayName,
            LookupValues = settingDefinition.LookupValues,
            SettingEditor = Map(settingDefinition.SettingEditor),
            Tooltip = settingDefinition.Tooltip,
            UncheckedValue = settingDefinition.UncheckedValue,
            Value = settingDefinition.Value
        };
    }

    /// <summary>
    /// Matches by enum member rather than casting the number, so the two enums need not share
    /// numeric values; any SDK member not listed throws NotSupportedException.
    /// </summary>
    private static TextBoxValidations Map(ConnectorsSdk.TextBoxValidations input)
    {
        return input switch
        {
            ConnectorsSdk.TextBoxValidations.Email => TextBoxValidations.Email,
            ConnectorsSdk.TextBoxValidations.None => TextBoxValidations.None,
            ConnectorsSdk.TextBoxValidations.Numeric => TextBoxValidations.Numeric,
            ConnectorsSdk.TextBoxValidations.Uri => TextBoxValidations.Uri,
            ConnectorsSdk.TextBoxValidations.UriAbsolute => TextBoxValidations.UriAbsolute,
            _ => throw new NotSupportedException()
        };
    }

    /// <summary>
    /// Handles the four listed editor kinds; any other SDK value throws NotSupportedException.
    /// </summary>
    private static SettingEditors Map(ConnectorsSdk.SettingEditors input)
    {
        return input switch
        {
            ConnectorsSdk.SettingEditors.Password => SettingEditors.Password,
            ConnectorsSdk.SettingEditors.CheckBox => SettingEditors.CheckBox,
            ConnectorsSdk.SettingEditors.Lookup => SettingEditors.Lookup,
            ConnectorsSdk.SettingEditors.TextBox => SettingEditors.TextBox,
            _ => throw new NotSupportedException()
        };
    }
}
