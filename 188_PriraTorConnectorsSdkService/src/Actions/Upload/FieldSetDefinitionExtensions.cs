using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Actions.Upload
{
    /// <summary>
    /// AddField in the parameter names the WebDAV connector (196) gives it (maxLength, valueMaxLength,
    /// valueRequiredType); it hands on to IFieldSetDefinition.AddField.
    /// </summary>
    public static class FieldSetDefinitionExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool default_to_static_value,
            IEnumerable<string> field_types, string selected_type, int maxLength = 0, int valueMaxLength = 0, ValueRequiredTypes valueRequiredType = default)
            => field_set.AddField(name, static_value_default, default_to_static_value, field_types, selected_type, maxLength, valueMaxLength, valueRequiredType);
    }
}
