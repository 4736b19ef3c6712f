using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    /// <summary>
    /// AddField in the form the Box connector (091) calls it: enable_controlled_values_editing marks a field whose
    /// static values are picked through the connector's own lookup (is_custom_lookup).
    /// </summary>
    public static class BoxFieldExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool default_to_static_value,
            IEnumerable<string> field_types, string selected_type, bool enable_controlled_values_editing)
            => field_set.AddField(name, static_value_default, default_to_static_value, field_types, selected_type, is_custom_lookup: enable_controlled_values_editing);
    }
}
