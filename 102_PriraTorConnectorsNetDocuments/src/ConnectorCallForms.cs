using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using ClientSettings = PriraTor.Connectors.Sdk.Client.ISettings;
using ServiceSettings = PriraTor.Connectors.Sdk.Service.ISettings;

namespace PriraTor.Connectors.NetDocuments;

/// <summary>
/// The call forms this connector's files use for the SDK's settings, fields, references and windows (the parameter
/// names they give), each handing on to the SDK's own member. Connector-only: declared in this part's namespace so
/// they reach no other connector's calls.
/// </summary>
internal static class ConnectorCallForms
{
    private static bool Add(ClientSettings settings, string id, string display_name, string tooltip, ConnectorSettingEditors editor,
        string value, string default_value, ConnectorTextBoxValidations validation = ConnectorTextBoxValidations.NoValidation,
        ConnectorBrowseButtons buttons = ConnectorBrowseButtons.CustomBrowseButton, ConnectorEditModes edit_mode = ConnectorEditModes.FreeFormEntry,
        IEnumerable<string>? values = null, string checked_value = "true", string unchecked_value = "false") =>
        settings.Add(id, display_name, null!, null!, tooltip, editor, validation, buttons, edit_mode, value, default_value, values ?? [], checked_value, unchecked_value);

    // Client settings: a current value beside the default (value:, default_value:).
    public static bool AddCheckBoxSetting(this ClientSettings settings, string id, string display_name, string tooltip, string value, string default_value) =>
        Add(settings, id, display_name, tooltip, ConnectorSettingEditors.CheckBoxSettingEditor, value, default_value);

    public static bool AddBrowseSetting(this ClientSettings settings, string id, string display_name, string tooltip, string value) =>
        Add(settings, id, display_name, tooltip, ConnectorSettingEditors.TextWithBrowseButtonSettingEditor, value, value);

    public static bool AddTextSetting(this ClientSettings settings, string id, string display_name, string tooltip, string value, ConnectorTextBoxValidations validation) =>
        Add(settings, id, display_name, tooltip, ConnectorSettingEditors.TextBoxSettingEditor, value, value, validation);

    // The check box checked by default (@default:).
    public static bool AddCheckBoxSetting(this ClientSettings settings, string id, string display_name, string tooltip, string checked_value, string unchecked_value, bool @default) =>
        settings.AddCheckBoxSetting(id, display_name, tooltip, checked_value, unchecked_value, checked_by_default: @default);

    // The search handlers' settings (displayLabel:, helpLabel:).
    public static bool AddBrowseSetting(this ClientSettings settings, string id, string displayLabel, string helpLabel, ConnectorBrowseButtons buttons) =>
        settings.AddBrowseSetting(id, displayLabel, helpLabel, buttons);

    public static bool AddTextSetting(this ClientSettings settings, string id, string displayLabel, string helpLabel, ConnectorTextBoxValidations validation) =>
        settings.AddTextSetting(id, displayLabel, helpLabel, validation);

    // The connection settings (defaultValue:).
    public static bool AddListSetting(this ClientSettings settings, string id, string display_name, string tooltip, ConnectorEditModes edit_mode,
        string defaultValue, IEnumerable<string> values) =>
        settings.AddListSetting(id, display_name, tooltip, edit_mode, defaultValue, values);

    public static bool AddTextSetting(this ClientSettings settings, string id, string display_name, string tooltip, ConnectorTextBoxValidations validation, string defaultValue) =>
        settings.AddTextSetting(id, display_name, tooltip, validation, defaultValue);

    public static bool AddPasswordSetting(this ClientSettings settings, string id, string display_name, string tooltip, string defaultValue) =>
        settings.AddPasswordSetting(id, display_name, tooltip, defaultValue);

    // The service browse settings (trueValue:, falseValue:).
    public static bool AddCheckBoxSetting(this ServiceSettings settings, string id, string display_name, string tooltip, string trueValue, string falseValue, bool checked_by_default) =>
        settings.AddCheckBoxSetting(id, display_name, tooltip, trueValue, falseValue, checked_by_default);

    // Upload fields: 'required' is the field's use of its static value; the definition holds no ignorable flag (the
    // host lets any field set be ignored).
    public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value, bool required,
        IEnumerable<string> field_types, string selected_type, int system_max_length, int user_max_length, ValueRequiredTypes value_required, bool ignorable) =>
        field_set.AddField(name, static_value, required, field_types, selected_type, system_max_length, user_max_length, value_required);

    public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value, bool required,
        IEnumerable<string> field_types, string selected_type) =>
        field_set.AddField(name, static_value, required, field_types, selected_type);

    public static ITargetFieldDefinition AddField(this ICustomFields custom_fields, string name, string static_value, bool required,
        IEnumerable<string> field_types, string selected_type, int system_max_length, int user_max_length, ValueRequiredTypes value_required, bool ignorable) =>
        custom_fields.AddField(name, static_value, required, field_types, selected_type, system_max_length, user_max_length, value_required);

    // The uploaded document's reference: its value is the internal value, the url takes the barcode value's place.
    public static bool Add(this IDocumentReferenceCollection references, string reference_name, string display_name, string value, string display_value,
        string url, DocumentReferenceTypes reference_type) =>
        references.Add(reference_name, display_name, display_value, value, url, reference_type);

    // The browse window over the window's owner (ownerWindowHandle:), and the browse window's result by the names the
    // connector reads.
    public static (ActionResult result, IViewerItem view_model) ShowBrowseWindow(this IBrowseWindowService service, IBrowseWindowBaseMediator mediator,
        IntPtr ownerWindowHandle, string root_folder_id = null!, IBrowseWindowSettings settings = null!) =>
        service.ShowBrowseWindow(mediator, root_folder_id, ownerWindowHandle, settings);

    extension((ActionResult result, IViewerItem view_model) dialog_result)
    {
        public ActionResult ActionResult => dialog_result.result;

        public IViewerItem SelectedViewerItem => dialog_result.view_model;
    }

    // The list chooser over the window's owner (owner:), by item indexes.
    public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string form_caption, string frame_caption, IEnumerable<string> items,
        IEnumerable<int>? preselected_indexes, bool allow_multiselect, out IEnumerable<int> selected_indexes, IntPtr owner) =>
        form_tools.ShowChooseFromListForm(form_caption, frame_caption, items, preselected_indexes!, allow_multiselect, out selected_indexes, null!, owner);
}

/// <summary>The search action's settings in the form it calls them (setting_id:/id:, name:, description:).</summary>
internal static class SearchSettingsCallForms
{
    // The search settings (setting_id:/id:, name:, description:).
    public static bool AddBrowseSetting(this ClientSettings settings, string setting_id, string name, string description, string default_value = "") =>
        settings.AddBrowseSetting(setting_id, name, description, ConnectorBrowseButtons.CustomBrowseButton, ConnectorEditModes.FreeFormEntry, default_value);

    public static bool AddTextSetting(this ClientSettings settings, string setting_id, string name, string description, string default_value = "") =>
        settings.AddTextSetting(setting_id, name, description, ConnectorTextBoxValidations.NoValidation, default_value);

    public static bool AddCheckBoxSetting(this ClientSettings settings, string setting_id, string name, string description) =>
        settings.AddCheckBoxSetting(setting_id, name, description, "true", "false", false);

    public static bool AddListSetting(this ClientSettings settings, string id, string name, string description, string default_value, IEnumerable<string> values) =>
        settings.AddListSetting(id, name, description, ConnectorEditModes.GuidedEntry, default_value, values);
}
