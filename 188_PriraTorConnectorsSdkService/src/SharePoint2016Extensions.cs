using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;

namespace PriraTor.Connectors.Sdk.Service
{
    /// <summary>
    /// The named forms the SharePoint 2016 connector (101) calls the settings and field-set methods in: the same
    /// methods, with its parameter names.
    /// </summary>
    public static class SharePoint2016SettingsExtensions
    {
        /// <summary>The setting of the id (the settings' indexer).</summary>
        public static ISetting GetSetting(this ISettings settings, string id) => settings[id];

        /// <summary>Sets the values a list setting offers.</summary>
        public static void Set(this ISetting setting, IEnumerable<string> lookup_values) => setting.LookupValues = lookup_values;

        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip,
            string trueStringValue, string falseStringValue, bool @checked)
            => settings.AddCheckBoxSetting(id, display_name, tooltip, trueStringValue, falseStringValue, @checked);

        public static bool AddListSetting(this ISettings settings, string id, string display_name, string tooltip,
            string selected_value, IEnumerable<string> list_setting_values)
            => settings.AddListSetting(id, display_name, tooltip, selected_value, list_setting_values);

        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default,
            bool default_to_static_value, IEnumerable<string> field_types, string selected_type, int system_max_length,
            int user_max_length_default, ValueRequiredTypes not_null)
            => field_set.AddField(name, static_value_default, default_to_static_value, field_types, selected_type,
                system_max_length, user_max_length_default, not_null);
    }
}
