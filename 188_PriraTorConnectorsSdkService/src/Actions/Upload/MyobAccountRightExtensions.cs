using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Actions.Upload
{
    /// <summary>
    /// AddField/AddFieldSet in the forms the MYOB AccountRight connector (115) calls them: the third argument named
    /// isOptional or required (the field's default-to-static flag), a minimum length (not kept) and a maximum length
    /// (the system maximum), and is_cardinal for a field set's free field-name entry.
    /// </summary>
    public static class MyobAccountRightFieldExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool isOptional,
            IEnumerable<string> fieldTypes, string defaultType, int minLength, int maxLength, ValueRequiredTypes requiredType)
            => field_set.AddField(name, static_value_default, isOptional, fieldTypes, defaultType, maxLength, maxLength, requiredType);

        public static IFieldSetDefinition AddFieldSet(this IFieldSetDefinition field_set, string name, IEnumerable<string> field_types, bool is_cardinal,
            ValueRequiredTypes value_required_default)
            => field_set.AddFieldSet(name, field_types, allow_arbitrary_field_name_entry: is_cardinal, value_required_default);

        public static IFieldSetDefinition AddFieldSet(this IFieldTemplates templates, string name, IEnumerable<string> field_types, bool is_cardinal,
            ValueRequiredTypes value_required_default)
            => templates.AddFieldSet(name, field_types, allow_arbitrary_field_name_entry: is_cardinal, value_required_default);

        public static IFieldSetDefinition AddFieldSet(this IFieldTemplates templates, string name, IEnumerable<string> field_types)
            => templates.AddFieldSet(name, field_types, false);
    }

    /// <summary>AddField with the third argument named required and the lengths named minimum_length/maximum_length (115).</summary>
    public static class MyobAccountRightRequiredFieldExtensions
    {
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool required,
            IEnumerable<string> field_types, string selected_type, int minimum_length, int maximum_length, ValueRequiredTypes value_required)
            => field_set.AddField(name, static_value_default, required, field_types, selected_type, maximum_length, maximum_length, value_required);
    }
}
