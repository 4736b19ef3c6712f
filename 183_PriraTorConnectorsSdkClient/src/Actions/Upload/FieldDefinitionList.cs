/*
 * Field templates: a view of definition objects by index or by name, with typed sub-views of field
 * definitions and field-set definitions. Only the mutable form can add templates.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    public interface IReadOnlyFieldTemplates : IFieldsView<IReadOnlyFieldDefinitionObject>
    {
        IFieldsView<IReadOnlyTargetFieldDefinition> Fields { get; }

        IFieldsView<IReadOnlyFieldSetDefinition> FieldSets { get; }
    }


    public interface IFieldTemplates : IFieldsView<IFieldDefinitionObject>
    {
        IFieldsView<ITargetFieldDefinition> Fields { get; }

        IFieldsView<IFieldSetDefinition> FieldSets { get; }

        /// <summary>
        /// When these arguments are omitted, both maximum lengths are zero, the required level is
        /// Optional and there is no custom lookup.
        /// </summary>
        ITargetFieldDefinition AddField( string name, string static_value_default, bool default_to_static_value, IEnumerable<string> field_types, string selected_type, int system_max_length = 0, int user_max_length_default = 0, ValueRequiredTypes value_required_default = ValueRequiredTypes.Optional, bool is_custom_lookup = false );

        IFieldSetDefinition AddFieldSet( string name, IEnumerable<string> field_types, bool allow_arbitrary_field_name_entry, ValueRequiredTypes value_required_default = ValueRequiredTypes.Optional );
    }
}
