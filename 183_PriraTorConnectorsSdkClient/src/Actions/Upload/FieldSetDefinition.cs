/*
 * Describes a field set: its child field and sub-set definitions, whether users may enter their
 * own field names, the field types it offers, its required levels and its templates. The read-only
 * and mutable forms run parallel, each with its own template type. Only the mutable form can add
 * children, either built from parameters or copied from another set definition.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    public interface IReadOnlyFieldSetDefinition : IReadOnlyFieldDefinitionObject, IFieldsView<IReadOnlyFieldDefinitionObject>
    {
        IFieldsView<IReadOnlyTargetFieldDefinition> Fields { get; }

        IFieldsView<IReadOnlyFieldSetDefinition> FieldSets { get; }

        bool AllowArbitraryFieldNameEntry { get; }

        IEnumerable<string> AvailableFieldTypes { get; }

        ValueRequiredTypes ValueRequired { get; }

        ValueRequiredTypes ValueRequiredDefault { get; }

        IReadOnlyFieldTemplates Templates { get; }
    }


    public interface IFieldSetDefinition : IFieldDefinitionObject, IFieldsView<IFieldDefinitionObject>
    {
        bool AllowArbitraryFieldNameEntry { get; set; }

        IEnumerable<string> AvailableFieldTypes { get; set; }

        ValueRequiredTypes ValueRequired { get; set; }

        ValueRequiredTypes ValueRequiredDefault { get; set; }

        IFieldTemplates Templates { get; }

        ITargetFieldDefinition AddField( string name, string static_value_default, bool default_to_static_value, IEnumerable<string> field_types, string selected_type, int system_max_length = 0, int user_max_length_default = 0, ValueRequiredTypes value_required_default = ValueRequiredTypes.Optional, bool is_custom_lookup = false );

        IFieldSetDefinition AddFieldSet( string name, IEnumerable<string> field_types, bool allow_arbitrary_field_name_entry, ValueRequiredTypes value_required_default = ValueRequiredTypes.Optional );

        /// <summary>
        /// This copy overload takes a mutable definition and, unlike the overload built from
        /// parameters, needs an explicit required level.
        /// </summary>
        IFieldSetDefinition AddFieldSet( string name, IFieldSetDefinition copy_from_template, ValueRequiredTypes value_required_default );
    }
}
