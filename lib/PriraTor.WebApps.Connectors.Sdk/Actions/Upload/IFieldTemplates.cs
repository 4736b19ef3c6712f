using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Same add methods as ICustomFields but no template-copying overload, so templates cannot be
    /// built from other templates here.
    /// </summary>
    public interface IFieldTemplates : IFieldsView<IFieldDefinitionObject>
    {
        IFieldsView<ITargetFieldDefinition> Fields { get; }

        IFieldsView<IFieldSetDefinition> FieldSets { get; }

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
    }
}
