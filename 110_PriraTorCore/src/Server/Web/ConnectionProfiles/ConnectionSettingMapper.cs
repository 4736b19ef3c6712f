/*
 * Converts two sources of setting descriptions, plugin UserConfigurableParameter values and the
 * connector SDK's ISetting, into the ConnectionSetting model. Each overload picks the editor, edit
 * mode, browse button and validation from its source. It then fills the remaining fields and turns
 * a missing lookup list into an empty array.
 */
using System.Linq;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Interfaces;
using PriraTor.Server.Web.ConnectionProfiles;

namespace PriraTor.Core.Server.Web.ConnectionProfiles;

public static class ConnectionSettingMapper
{
    public static ConnectionSetting Map(UserConfigurableParameter parameter)
    {
        // These defaults remain for any ParameterType not matched below: String editor, Editable,
        // no browse button, no validation.
        var setting_editor = SettingEditors.String;
        var edit_mode = SettingEditModes.Editable;
        var browse_button_mode = BrowseButtonTypes.None;
        var textbox_validation = TextBoxValidations.None;
        var checkbox_value = string.Empty;
        var uncheckbox_value = string.Empty;

        // This check comes before the type switch, so any parameter that PluginsUtil reports as
        // using checkbox values becomes a checkbox whatever its ParameterType. It stores the two
        // fixed strings below as its checked and unchecked values.
        if (PluginsUtil.PluginParameterUsesCheckBoxValues(parameter))
        {
            setting_editor = SettingEditors.CheckBox;
            checkbox_value = "CheckBox:Checked";
            uncheckbox_value = "CheckBox:Unchecked";
        }
        else
        {
            switch (parameter.ParameterType)
            {
                case ParameterType.String:
                    setting_editor = SettingEditors.Text;
                    edit_mode = SettingEditModes.Editable;
                    browse_button_mode = BrowseButtonTypes.None;
                    break;

                case ParameterType.Password:
                    setting_editor = SettingEditors.Text;
                    edit_mode = SettingEditModes.Password;
                    browse_button_mode = BrowseButtonTypes.None;
                    break;

                // Path and Directory keep the default Editable mode and differ only in whether the
                // browse button picks a file or a folder.
                case ParameterType.Path:
                    setting_editor = SettingEditors.Text;
                    browse_button_mode = BrowseButtonTypes.MakeFilePath;
                    break;

                case ParameterType.Directory:
                    setting_editor = SettingEditors.Text;
                    browse_button_mode = BrowseButtonTypes.MakeFolderPath;
                    break;

                // MultiLineText and ListText share the multi-line editor and differ only in edit
                // mode: Password versus Editable.
                case ParameterType.MultiLineText:
                    setting_editor = SettingEditors.MultiLineString;
                    edit_mode = SettingEditModes.Password;
                    break;

                case ParameterType.ListText:
                    setting_editor = SettingEditors.MultiLineString;
                    edit_mode = SettingEditModes.Editable;
                    break;

                case ParameterType.List:
                    setting_editor = SettingEditors.ComboBox;
                    break;

                // YesNo and Numeric both use the single-line String editor. Only Numeric adds
                // positive-integer validation, which ConnectionSettingValidator applies while the
                // setting is Editable.
                case ParameterType.YesNo:
                    setting_editor = SettingEditors.String;
                    break;

                case ParameterType.Numeric:
                    setting_editor = SettingEditors.String;
                    textbox_validation = TextBoxValidations.IntegerPositive;
                    break;
            }
        }

        // Plugin parameters carry no parent or category, so both are empty, and the setting is
        // always enabled and visible.
        var s = new ConnectionSetting
        {
            Id = parameter.ID,
            DisplayName = parameter.DisplayName,
            Enabled = true,
            Visible = true,
            Value = parameter.Value,
            DefaultValue = parameter.DefaultValue,
            ParentId = string.Empty,
            Category = string.Empty,
            SettingEditor = setting_editor,
            TextBoxValidation = textbox_validation,
            EditMode = edit_mode,
            BrowseButtonType = browse_button_mode,
            CheckedValue = checkbox_value,
            UncheckedValue = uncheckbox_value
        };

        // A null lookup list becomes an empty array, so LookupValues is never null here.
        s.LookupValues = parameter.LookupValues?.ToArray() ?? [];
        s.Tooltip = parameter.Tooltip;

        return s;
    }

    public static ConnectionSetting Map(Connectors.Sdk.Client.ISetting setting)
    {
        // Editor values not listed map to None, which ConnectionSettingValidator lets through
        // without checking.
        var setting_editor = setting.SettingEditor switch
        {
            Connectors.Sdk.Client.ConnectorSettingEditors.CheckBox => SettingEditors.CheckBox,
            Connectors.Sdk.Client.ConnectorSettingEditors.MultiLineString => SettingEditors.MultiLineString,
            Connectors.Sdk.Client.ConnectorSettingEditors.String => SettingEditors.String,
            Connectors.Sdk.Client.ConnectorSettingEditors.ComboBox => SettingEditors.ComboBox,
            Connectors.Sdk.Client.ConnectorSettingEditors.Text => SettingEditors.Text,
            _ => SettingEditors.None
        };

        // Every edit mode other than Password becomes Editable.
        var edit_mode = setting.EditMode switch
        {
            Connectors.Sdk.Client.ConnectorEditModes.Password => SettingEditModes.Password,
            _ => SettingEditModes.Editable
        };

        var browse_button_mode = setting.BrowseButtonType switch
        {
            Connectors.Sdk.Client.ConnectorBrowseButtons.BrowseFile => BrowseButtonTypes.MakeFilePath,
            Connectors.Sdk.Client.ConnectorBrowseButtons.BrowseFolder => BrowseButtonTypes.MakeFolderPath,
            _ => BrowseButtonTypes.None
        };

        var text_box_validation = setting.TextBoxValidation switch
        {
            Connectors.Sdk.Client.ConnectorTextBoxValidations.IntegerPositive => TextBoxValidations.IntegerPositive,
            Connectors.Sdk.Client.ConnectorTextBoxValidations.Integer => TextBoxValidations.Integer,
            Connectors.Sdk.Client.ConnectorTextBoxValidations.DecimalPositive => TextBoxValidations.DecimalPositive,
            Connectors.Sdk.Client.ConnectorTextBoxValidations.Decimal => TextBoxValidations.Decimal,
            _ => TextBoxValidations.None
        };

        // Unlike the plugin overload, Enabled, Visible, ParentId and Category come from the source
        // setting.
        var s = new ConnectionSetting
        {
            Id = setting.Id,
            DisplayName = setting.DisplayName,
            ParentId = setting.ParentId,
            Category = setting.Category,
            Tooltip = setting.Tooltip,
            CheckedValue = setting.CheckedValue,
            UncheckedValue = setting.UncheckedValue,
            DefaultValue=setting.DefaultValue,
            Value = setting.Value,
            EditMode = edit_mode,
            BrowseButtonType = browse_button_mode,
            Enabled = setting.Enabled,
            Visible = setting.Visible,
        };

        // As in the plugin overload, a null lookup list becomes an empty array.
        s.LookupValues = setting.LookupValues?.ToArray() ?? [];
        s.SettingEditor = setting_editor;
        s.TextBoxValidation = text_box_validation;

        return s;
    }
}
