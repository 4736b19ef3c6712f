/*
 * Adapts an ICustomFields collection to the ICustomFieldsAppender contract. Contains passes
 * straight through. AddField turns the boolean mandatory flag into a ValueRequiredTypes value and
 * forwards the other arguments, with the field length fixed.
 */
using System.Collections.Generic;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Service.Actions;

internal class CustomFieldsAppender : ICustomFieldsAppender
{
    private readonly ICustomFields _customFields;

    public CustomFieldsAppender(ICustomFields custom_fields)
    {
        _customFields = custom_fields;
    }

    public bool Contains(string name)
    {
        return _customFields.Contains(name);
    }

    public void AddField(string name, string static_value_default, bool default_to_static_value, IEnumerable<string> field_types, string selected_type, int max_length, bool mandatory, bool is_custom_lookup)
    {
        ValueRequiredTypes mandatoryFieldType = mandatory ? ValueRequiredTypes.Mandatory : ValueRequiredTypes.NotMandatory;

        // The field length is always passed as zero; only the maximum length comes from the
        // caller, and is_custom_lookup is not forwarded.
        _customFields.AddField(name, static_value_default, default_to_static_value, field_types, selected_type, fieldLength: 0, max_length, mandatoryFieldType);
    }
}
