using System.Linq;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the file system connector (192) gives them
    /// (caption, description, ...); each hands on to the ISettings member of the same name.
    /// </summary>
    public static class SettingsExtensions
    {
        public static bool AddCheckBoxSetting(this ISettings settings, string id, string caption, string description,
                                              string checkedValue, string uncheckedValue, bool default_checked)
            => settings.AddCheckBoxSetting(id, caption, description, checkedValue, uncheckedValue, default_checked);

        public static bool AddBrowseSetting(this ISettings settings, string id, string caption, string description,
                                            ConnectorBrowseButtons browse_buttons)
            => settings.AddBrowseSetting(id, caption, description, browse_buttons);

        public static bool AddListSetting(this ISettings settings, string id, string caption, string description,
                                          ConnectorEditModes edit_mode, string default_value, IEnumerable<string> options)
            => settings.AddListSetting(id, caption, description, edit_mode, default_value, options);

        // The setting calls in the parameter names the Bellerio connector (093) gives the default value (defaultValue);
        // the Leap connector (146) gives it with no validation.
        public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip,
                                          ConnectorTextBoxValidations textbox_validation = ConnectorTextBoxValidations.NoValidation, string defaultValue = "")
            => settings.AddTextSetting(id, display_name, tooltip, textbox_validation, defaultValue);

        public static bool AddBrowseSetting(this ISettings settings, string id, string display_name, string tooltip,
                                            ConnectorBrowseButtons browse_button_type, string defaultValue)
            => settings.AddBrowseSetting(id, display_name, tooltip, browse_button_type, ConnectorEditModes.FreeFormEntry, defaultValue);
    }
}

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the FTP connector (117) gives them (name, label, description,
    /// defaultValue, ...); each hands on to the ISettings member it names. A check box's defaultValue is the value
    /// it starts with: checked unless it is the unchecked value.
    /// </summary>
    public static class LabelledSettingsExtensions
    {
        public static bool AddBrowseSetting(this ISettings settings, string name, string label, string description)
            => settings.AddBrowseSetting(name, label, description, ConnectorBrowseButtons.CustomBrowseButton);

        public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip, ConnectorTextBoxValidations validation_type, string default_value)
            => settings.AddTextSetting(id, display_name, tooltip, validation_type, default_value);

        // AddTextSetting(name, label, description, default_value, validation) is in NamedTextSettingsExtensions below.

        public static bool AddCheckBoxSetting(this ISettings settings, string name, string label, string description, string defaultValue, string unCheckedValue)
            => settings.AddCheckBoxSetting(name, label, description, "true", unCheckedValue, !string.Equals(defaultValue, unCheckedValue, System.StringComparison.OrdinalIgnoreCase));

        public static bool AddListSetting(this ISettings settings, string name, string label, string description, ConnectorEditModes connectorEditMode, string defaultValue, IEnumerable<string> options)
            => settings.AddListSetting(name, label, description, connectorEditMode, defaultValue, options);
    }
}

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// Two AddTextSetting forms that a call naming only validation and default_value (109, 224) fits alike: the FTP
    /// connector's (117: name, label, description, default_value, validation) and 145's routing import's (id, caption,
    /// validation, default_value). Both add the same setting; kept in one class so the second one is taken.
    /// </summary>
    public static class NamedTextSettingsExtensions
    {
        public static bool AddTextSetting(this ISettings settings, string name, string label, string description, string default_value, ConnectorTextBoxValidations validation)
            => settings.AddTextSetting(name, label, description, validation, default_value);

        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        public static bool AddTextSetting(this ISettings settings, string id, string caption, string description,
                                          ConnectorTextBoxValidations validation, string default_value)
            => settings.AddTextSetting(id, caption, description, validation, default_value);
    }
}

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the parameter names the POP3 connector (245) gives the parent setting (parent, filter_by_),
    /// the default (default_value_) and the checked state (isChecked); each hands on to the ISettings member.
    /// </summary>
    public static class ParentSettingsExtensions
    {
        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip, bool isChecked = false, string? parent = null)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, "true", "false", isChecked, parent);

        public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip,
            ConnectorTextBoxValidations textbox_validation = ConnectorTextBoxValidations.NoValidation, string default_value = "", string? parent = null)
            => settings.AddTextSetting(id, display_name, tooltip, textbox_validation, default_value, parent);

        public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip, string default_value_ = "", string? filter_by_ = null)
            => settings.AddTextSetting(id, display_name, tooltip, ConnectorTextBoxValidations.NoValidation, default_value_, filter_by_);

        /// <summary>AddBrowseSetting in the parameter names the IMAP connector (133) gives it.</summary>
        public static bool AddBrowseSetting(this ISettings settings, string id, string displayName, string description, ConnectorBrowseButtons buttons,
            ConnectorEditModes edit_mode = ConnectorEditModes.FreeFormEntry)
            => settings.AddBrowseSetting(id, displayName, description, buttons, edit_mode);
    }
}

namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    /// <summary>
    /// AddField in the form the FTP connector (117) calls it: the field's starting value and its length; the
    /// visible, minimum length and prompt flags of that form have no counterpart in the field definition.
    /// </summary>
    public static class FieldSetDefinitionExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string value, bool visible, IEnumerable<string> available_field_types,
            string field_type, int min_length, int max_length, ValueRequiredTypes value_required_type, bool prompt_if_invalid)
            => field_set.AddField(name, value, false, available_field_types, field_type, max_length, max_length, value_required_type);

        /// <summary>AddField in the form the IMAP connector (133) calls it: 'required' makes the user give the field a value.</summary>
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool required,
            IEnumerable<string> field_types, string selected_type)
            => field_set.AddField(name, static_value_default, false, field_types, selected_type, 0, 0,
                required ? ValueRequiredTypes.UserMandatory : ValueRequiredTypes.Optional);

        /// <summary>AddField in the form the Azure Blob Storage connector (114) calls it: the field's type is the first of its types.</summary>
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool default_to_static_value,
            IEnumerable<string> field_types)
            => field_set.AddField(name, static_value_default, default_to_static_value, field_types, field_types.FirstOrDefault() ?? string.Empty);
    }
}
