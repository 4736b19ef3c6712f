using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Actions.Upload
{
    /// <summary>
    /// AddField in the names the Leap connector (146) calls it with (field_order, field_group_order,
    /// value_required_type): the definitions hold no order, so the field keeps the order it is added in.
    /// </summary>
    public static class LeapFieldSetDefinitionExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool default_to_static_value,
            IEnumerable<string> field_types, string selected_type, int field_order, int field_group_order, ValueRequiredTypes value_required_type)
            => field_set.AddField(name, static_value_default, default_to_static_value, field_types, selected_type, value_required_default: value_required_type);
    }
}
