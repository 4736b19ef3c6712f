using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Mutable counterpart of IReadOnlyFieldSetDefinition, though Fields and FieldSets still expose
    /// read-only children.
    /// </summary>
    public interface IFieldSetDefinition : IFieldDefinitionObject, IFieldsView<IFieldDefinitionObject>
    {
        IFieldsView<IReadOnlyTargetFieldDefinition> Fields { get; }

        IFieldsView<IReadOnlyFieldSetDefinition> FieldSets { get; }

        bool AllowArbitraryFieldNameEntry { get; set; }

        IEnumerable<string> AvailableFieldTypes { get; set; }

        ValueRequiredTypes ValueRequired { get; set; }

        /// <summary>
        /// Held apart from ValueRequired, so the current requirement can differ from its default.
        /// </summary>
        ValueRequiredTypes ValueRequiredDefault { get; set; }

        IFieldTemplates Templates { get; }

        ITargetFieldDefinition AddField(
            string name,
            string static_value_default,
            bool default_to_static_value,
            IEnumerable<string> field_types,
            string selected_type,
            int system_max_length = 0,
            int user_max_length_default = 0,
            ValueRequiredTypes value_required_default = default);

        IFieldSetDefinition AddFieldSet(
            string name,
            IEnumerable<string> field_types,
            bool allow_arbitrary_field_name_entry,
            ValueRequiredTypes value_required_default);

        /// <summary>
        /// Takes a mutable IFieldSetDefinition as template, whereas ICustomFields takes the
        /// read-only one.
        /// </summary>
        IFieldSetDefinition AddFieldSet(
            string name, 
            IFieldSetDefinition copy_from_template,
            ValueRequiredTypes value_required_default);
    }
}
