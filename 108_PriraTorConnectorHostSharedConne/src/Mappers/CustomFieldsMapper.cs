/*
 * Converts upload custom-field definitions between the SDK client interfaces and the gRPC
 * contracts. Map builds the contract tree by sending each field, field set and template through
 * its own mapper. The AppendTo overloads go the other way, adding contract definitions onto an
 * ICustomFields target. A field set is appended recursively: its own fields and nested field sets
 * are added into the newly created set, so the resulting depth matches the source.
 */
using System.Linq;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using ICustomFieldsClient = PriraTor.Connectors.Sdk.Client.Actions.Upload.ICustomFields;
using IFieldSetDefinitionClient = PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldSetDefinition;
using ITargetFieldDefinitionClient = PriraTor.Connectors.Sdk.Client.Actions.Upload.ITargetFieldDefinition;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

public static class CustomFieldsMapper
{
    public static CustomFields Map(ICustomFieldsClient input)
    {
        var result = new CustomFields
        {
            Fields = input.Fields.Cast<ITargetFieldDefinitionClient>().Select(TargetFieldDefinitionMapper.Map).ToArray(),
            FieldSets = input.FieldSets.Cast<IFieldSetDefinitionClient>().Select(FieldSetDefinitionMapper.Map).ToArray(),
            Templates = FieldTemplatesMapper.Map(input.Templates)
        };
        return result;
    }

    public static void AppendTo(
        Contracts.TargetFieldDefinition source,
        ICustomFieldsClient target)
    {
        // AddField accepts only the default value-required type, so the current ValueRequired is
        // set on the returned field afterwards.
        var defaultValueType = ValueRequiredTypesMapper.Map(source.ValueRequiredDefault);
        var newField = target.AddField(
            source.Name,
            source.StaticValueDefault,
            source.DefaultToStaticValue,
            source.FieldTypes,
            source.DefaultFieldType,
            source.SystemMaxLength,
            source.UserMaxLengthDefault,
            defaultValueType,
            source.IsCustomLookup);
        newField.ValueRequired = ValueRequiredTypesMapper.Map(source.ValueRequired);
    }

    public static void AppendTo(
        Contracts.FieldSetDefinition source,
        ICustomFieldsClient target)
    {
        var defaultValueType = ValueRequiredTypesMapper.Map(source.ValueRequiredDefault);
        var newFieldSet = target.AddFieldSet(
            source.Name,
            source.AvailableFieldTypes,
            source.AllowArbitraryFieldNameEntry,
            defaultValueType);
        newFieldSet.ValueRequired = ValueRequiredTypesMapper.Map(source.ValueRequired);
        foreach (var field in source.Fields)
        {
            // The new field set becomes the target, so nested fields attach to it rather than to
            // the top-level collection.
            TargetFieldDefinitionMapper.AppendTo(field, newFieldSet);
        }
        foreach (var x in source.FieldSets)
        {
            FieldSetDefinitionMapper.AppendTo(x, newFieldSet);
        }
    }
}
