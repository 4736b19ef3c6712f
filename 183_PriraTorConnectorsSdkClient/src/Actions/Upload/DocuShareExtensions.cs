using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    /// <summary>
    /// AddField in the names the DocuShare connector (244) calls it with: a read-only field keeps its initial
    /// value; the length serves as system maximum and user default; predefined_values_only marks a field whose
    /// values are picked through the connector's own lookup (is_custom_lookup).
    /// </summary>
    public static class DocuShareFieldExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string initial_field_value, bool is_read_only,
            IEnumerable<string> available_field_types, string initial_field_type, int max_field_length, ValueRequiredTypes value_required_type, bool predefined_values_only)
            => field_set.AddField(name, initial_field_value, is_read_only, available_field_types, initial_field_type, max_field_length, max_field_length, value_required_type, predefined_values_only);

        public static ITargetFieldDefinition AddField(this ICustomFields custom_fields, string name, string initial_field_value, bool is_read_only,
            IEnumerable<string> available_field_types, string initial_field_type, int max_field_length, ValueRequiredTypes value_required_type, bool predefined_values_only)
            => custom_fields.AddField(name, initial_field_value, is_read_only, available_field_types, initial_field_type, max_field_length, max_field_length, value_required_type, predefined_values_only);
    }
}
