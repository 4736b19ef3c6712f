using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using ServiceSettings = PriraTor.Connectors.Sdk.Service.ISettings;
using ServiceValueRequiredTypes = PriraTor.Connectors.Sdk.Service.Actions.Upload.ValueRequiredTypes;
using ICustomFields = PriraTor.Connectors.Sdk.Service.Actions.Upload.ICustomFields;
using ITargetFieldDefinition = PriraTor.Connectors.Sdk.Service.Actions.Upload.ITargetFieldDefinition;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus;

// The SDK calls in the forms this connector writes them (parameter names and omitted values); each hands on to the
// SDK's own member. Kept in the connector's namespace so that no other connector's calls reach them.

internal static class ConnectorSettingsCallForms
{
    public static bool AddBrowseSetting(this ISettings settings, string id, string display_name, string tooltip,
        ConnectorBrowseButtons browse_button_type, ConnectorEditModes edit_mode, string defaultValue)
        => settings.AddBrowseSetting(id, display_name, tooltip, browse_button_type, edit_mode, defaultValue);

    public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip = "",
        ConnectorTextBoxValidations validation_rules = ConnectorTextBoxValidations.NoValidation, string default_value = "")
        => settings.AddTextSetting(id, display_name, tooltip, validation_rules, default_value);

    public static bool AddCheckBoxSetting(this ISettings settings, string id, string text, string tooltip)
        => settings.AddCheckBoxSetting(id, text, tooltip, "true", "false", false);

    /// <summary>A service setting check box that is unticked unless set.</summary>
    public static bool AddCheckBoxSetting(this ServiceSettings settings, string id, string display_name, string tooltip)
        => settings.AddCheckBoxSetting(id, display_name, tooltip, "true", "false", false);

    public static ITargetFieldDefinition AddField(this ICustomFields custom_fields, string name, string static_value_default,
        bool default_to_static_value, IEnumerable<string> field_types, string selected_type, int fieldLength, int max_length,
        ServiceValueRequiredTypes value_required)
        => custom_fields.AddField(name, static_value_default, default_to_static_value, field_types, selected_type, fieldLength, max_length, value_required);
}

internal static class ConnectorTextSettingValueTypeCallForm
{
    public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip,
        ConnectorTextBoxValidations valueType, string defaultValue)
        => settings.AddTextSetting(id, display_name, tooltip, valueType, defaultValue);
}

internal static class ConnectorFormToolsCallForms
{
    public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string form_caption, string frame_caption,
        IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool allow_multiselect,
        out IEnumerable<int> selected_indices, IntPtr? ownerWindowHandle)
        => form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, preselected_indices, allow_multiselect,
            out selected_indices, null, ownerWindowHandle);
}

// A form's setup runs before it shows (the window manager's pre-show event); the forms name it three ways.
internal static class ConnectorWindowSetupActionCallForm
{
    public static DialogResult ShowDialog(this IWindowManager window_manager, Form form, WindowPosition position, IntPtr? owner_handle, Func<bool> setupAction)
        => window_manager.ShowDialog(form, position, owner_handle, pre_show_event: setupAction);
}

internal static class ConnectorWindowExtraSetupCallForm
{
    public static DialogResult ShowDialog(this IWindowManager window_manager, Form form, WindowPosition position, IntPtr? owner_handle, Func<bool> extra_setup)
        => window_manager.ShowDialog(form, position, owner_handle, pre_show_event: extra_setup);
}

internal static class ConnectorWindowSetupFormCallForm
{
    public static DialogResult ShowDialog(this IWindowManager window_manager, Form form, WindowPosition position, IntPtr? owner_handle, Func<bool> SetupForm)
        => window_manager.ShowDialog(form, position, owner_handle, pre_show_event: SetupForm);
}

internal static class ConnectorFileCallForms
{
    /// <summary>
    /// Creates or opens the file with the rights given (the .NET Framework form of FileInfo.Create). Where the
    /// system keeps no Windows access rights, the file is opened for writing with the same mode and sharing.
    /// </summary>
    public static FileStream Create(this FileInfo file, FileMode mode, System.Security.AccessControl.FileSystemRights rights, FileShare share)
        => OperatingSystem.IsWindows()
            ? file.Create(mode, rights, share, 4096, FileOptions.None, null)
            : file.Open(mode, FileAccess.Write, share);
}
