/*
 * Copies a contract target field definition into a mutable client TargetFieldDefinition. Both
 * required-value settings are converted through the shared ValueRequiredTypesMapper, and the other
 * settings are assigned unchanged.
 */
using PriraTor.ConnectorHost.Client.Upload;

namespace PriraTor.ConnectorHost.Client.Mappers;

internal static class TargetFieldDefinitionMapper
{
    /// <summary>
    /// Name and IsUserCustom go through the constructor and the rest through the initializer. The
    /// spread copies FieldTypes into a new collection, so later changes to the input sequence do
    /// not reach the result.
    /// </summary>
    public static TargetFieldDefinition Map(
        PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.TargetFieldDefinition input) => new(input.Name, input.IsUserCustom)
    {
        DefaultFieldType = input.DefaultFieldType,
        DefaultToStaticValue = input.DefaultToStaticValue,
        FieldTypes = [.. input.FieldTypes],
        IsCustomLookup = input.IsCustomLookup,
        StaticValueDefault = input.StaticValueDefault,
        SystemMaxLength = input.SystemMaxLength,
        TemplateName = input.TemplateName,
        UserMaxLengthDefault = input.UserMaxLengthDefault,
        ValueRequired = Shared.ConnectorHostServices.Mappers.ValueRequiredTypesMapper.Map(input.ValueRequired),
        ValueRequiredDefault = Shared.ConnectorHostServices.Mappers.ValueRequiredTypesMapper.Map(input.ValueRequiredDefault),
    };
}
