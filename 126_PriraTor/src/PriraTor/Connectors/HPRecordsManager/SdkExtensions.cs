using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.HPRecordsManager
{
    /// <summary>
    /// The named-argument forms of the client SDK's setting and field calls that this connector's actions use.
    /// </summary>
    internal static class HPRecordsManagerSdkExtensions
    {
        public static bool AddCheckBoxSetting(this ISettings settings, string id_, string name, string description,
            string checked_value, string unchecked_value, bool is_checked)
            => settings.AddCheckBoxSetting(id_, name, description, checked_value, unchecked_value, is_checked);

        /// <summary>A field whose value may be browsed for (has_value) and that is required as other_required says.</summary>
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default,
            bool default_to_static_value, IEnumerable<string> field_types, string? selected_type = null,
            ValueRequiredTypes other_required = ValueRequiredTypes.Optional, bool has_value = false)
            => field_set.AddField(name, static_value_default, default_to_static_value, field_types,
                selected_type ?? field_types.FirstOrDefault() ?? string.Empty, 0, 0, other_required, has_value);

        /// <summary>A field with its maximum lengths whose value may be browsed for (has_value).</summary>
        public static ITargetFieldDefinition AddField(this ICustomFields custom_fields, string name, string static_value_default,
            bool default_to_static_value, IEnumerable<string> field_types, string selected_type, int system_max_length,
            int user_max_length_default, bool has_value)
            => custom_fields.AddField(name, static_value_default, default_to_static_value, field_types, selected_type,
                system_max_length, user_max_length_default, ValueRequiredTypes.Optional, has_value);

        public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip,
            string defaultValue, ConnectorTextBoxValidations validation)
            => settings.AddTextSetting(id, display_name, tooltip, validation, defaultValue);

        public static bool AddListSetting(this ISettings settings, string id, string name, string description,
            ConnectorEditModes edit_mode, string default_value, IEnumerable<string> options)
            => settings.AddListSetting(id, name, description, edit_mode, default_value, options);
    }
}
