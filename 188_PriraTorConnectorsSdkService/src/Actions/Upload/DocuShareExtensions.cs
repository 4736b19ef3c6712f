using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Actions.Upload
{
    /// <summary>
    /// AddField in the names the DocuShare connector (244) calls it with (value, is_locked, selected_type,
    /// min_length, max_length, required): a locked field keeps its value; the maximum serves as system maximum
    /// and user default (the definitions hold no minimum length).
    /// </summary>
    public static class DocuShareFieldExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string value, bool is_locked,
            IEnumerable<string> field_types, string selected_type, int min_length, int max_length, ValueRequiredTypes required)
            => field_set.AddField(name, value, is_locked, field_types, selected_type, max_length, max_length, required);

        public static ITargetFieldDefinition AddField(this ICustomFields custom_fields, string name, string value, bool is_locked,
            IEnumerable<string> field_types, string selected_type, int min_length, int max_length, ValueRequiredTypes required)
            => custom_fields.AddField(name, value, is_locked, field_types, selected_type, max_length, max_length, required);
    }
}
