/*
 * Converts a contract custom field list into client CustomFields by mapping plain field
 * definitions first, then field set definitions, into one list paired with the given read-only
 * templates.
 */
using PriraTor.ConnectorHost.Client.Upload;

namespace PriraTor.ConnectorHost.Client.Mappers;

internal static class CustomFieldsMapper
{
    public static CustomFields Map(
        PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.CustomFields input,
        ReadOnlyFieldTemplates templates)
    {
        var custom_fields = new List<ICoreFieldDefinitionObject>();

        // A null Fields or FieldSets list counts as empty.
        foreach (var target_field in input.Fields ?? [])
        {
            custom_fields.Add(TargetFieldDefinitionMapper.Map(target_field));
        }

        foreach (var field_set in input.FieldSets ?? [])
        {
            custom_fields.Add(FieldSetDefinitionMapper.Map(field_set));
        }

        return new CustomFields(custom_fields, templates);
    }
}
