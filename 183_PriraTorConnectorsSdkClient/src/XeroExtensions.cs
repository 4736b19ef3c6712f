using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// Settings and upload-field calls in the forms the Xero connector (138) makes: a check box with truevalue/falsevalue,
    /// and a field whose values can be looked up (auto_complete) with the names name/value/required/available_types/
    /// default_type/max_length/target_max_length.
    /// </summary>
    public static class XeroExtensions
    {
        public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip, string truevalue, string falsevalue,
            bool checked_by_default) =>
            settings.AddCheckBoxSetting(id, display_name, tooltip, truevalue, falsevalue, checked_by_default);

        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string value, bool required, IEnumerable<string> available_types,
            string default_type, int max_length, int target_max_length, ValueRequiredTypes value_required, bool auto_complete) =>
            field_set.AddField(name, value, required, available_types, default_type, max_length, target_max_length, value_required, is_custom_lookup: auto_complete);
    }
}
