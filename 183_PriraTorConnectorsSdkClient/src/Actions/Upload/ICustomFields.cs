/*
 * Collects the custom field and field-set definitions that GetCustomUploadFields and its async
 * form add to. Its templates are read-only, so they serve as sources to copy from, not to edit.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    public interface ICustomFields : IFieldsView<IFieldDefinitionObject>
    {
        IFieldsView<ITargetFieldDefinition> Fields { get; }

        IFieldsView<IFieldSetDefinition> FieldSets { get; }

        IReadOnlyFieldTemplates Templates { get; }

        ITargetFieldDefinition AddField( string name, string static_value_default, bool default_to_static_value, IEnumerable<string> field_types, string selected_type, int system_max_length = 0, int user_max_length_default = 0, ValueRequiredTypes value_required_default = ValueRequiredTypes.Optional, bool is_custom_lookup = false );

        IFieldSetDefinition AddFieldSet( string name, IEnumerable<string> field_types, bool allow_arbitrary_field_name_entry, ValueRequiredTypes value_required_default = ValueRequiredTypes.Optional );

        /// <summary>
        /// Unlike IFieldSetDefinition's copy overload, this one accepts a read-only definition,
        /// such as one from Templates.FieldSets.
        /// </summary>
        IFieldSetDefinition AddFieldSet( string name, IReadOnlyFieldSetDefinition copy_from_template, ValueRequiredTypes value_required_default );
    }
}
