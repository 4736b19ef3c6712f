using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    /// <summary>
    /// AddField in the parameter name the ZalsaRen Affinity connector (124) gives the required flag (required);
    /// each hands on to the AddField member, the length serving as system maximum and user default.
    /// </summary>
    public static class ZalsaRenAffinityFieldExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool default_to_static_value,
            IEnumerable<string> field_types, string selected_type, int max_length = 0, ValueRequiredTypes required = ValueRequiredTypes.Optional)
            => field_set.AddField(name, static_value_default, default_to_static_value, field_types, selected_type, max_length, max_length, required);

        public static ITargetFieldDefinition AddField(this ICustomFields custom_fields, string name, string static_value_default, bool default_to_static_value,
            IEnumerable<string> field_types, string selected_type, int max_length = 0, ValueRequiredTypes required = ValueRequiredTypes.Optional)
            => custom_fields.AddField(name, static_value_default, default_to_static_value, field_types, selected_type, max_length, max_length, required);
    }
}
