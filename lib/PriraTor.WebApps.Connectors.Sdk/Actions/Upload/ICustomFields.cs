using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Enumerates fields and field sets together; Fields and FieldSets give each kind separately.
    /// </summary>
    public interface ICustomFields : IFieldsView<IFieldDefinitionObject>
    {
        IFieldsView<ITargetFieldDefinition> Fields { get; }

        IFieldsView<IFieldSetDefinition> FieldSets { get; }

        /// <summary>
        /// Read-only here, unlike IFieldSetDefinition.Templates, which can be added to.
        /// </summary>
        IReadOnlyFieldTemplates Templates { get; }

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
        /// Copies a template given as IReadOnlyFieldSetDefinition, the type the Templates above
        /// hold.
        /// </summary>
        IFieldSetDefinition AddFieldSet(
            string name,
            IReadOnlyFieldSetDefinition copy_from_template,
            ValueRequiredTypes value_required_default);
    }
}
