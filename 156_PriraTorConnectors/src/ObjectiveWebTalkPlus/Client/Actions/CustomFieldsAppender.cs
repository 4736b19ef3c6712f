/*
 * Adapts the connector's ICustomFields to the ICustomFieldsAppender shape. Contains forwards
 * directly, and AddField forwards its arguments after turning the mandatory flag into a
 * value-required type, with a fixed 0 placed before max_length.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using System.Collections.Generic;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

/// <summary>
/// Append a list of <see cref="IFieldDefinitionObject"/> to a connector's ICustomFields
/// </summary>
internal class CustomFieldsAppender : ICustomFieldsAppender
{        
    private readonly ICustomFields _customFields;
    public CustomFieldsAppender(ICustomFields custom_fields) => _customFields = custom_fields;

    public bool Contains(string name)
        => _customFields.Contains(name);

    public void AddField(string name, string static_value_default, bool default_to_static_value, IEnumerable<string> field_types, string selected_type, int max_length, bool mandatory, bool is_custom_lookup)
    {
        // Mandatory fields must not be blank; otherwise no value is required. For example,
        // mandatory=true maps to NotBlank and false maps to None.
        var required_type = mandatory ? ValueRequiredTypes.NotBlank : ValueRequiredTypes.None;
        _customFields.AddField(name, static_value_default, default_to_static_value, field_types, selected_type, 0, max_length, required_type, is_custom_lookup);
    }
}
