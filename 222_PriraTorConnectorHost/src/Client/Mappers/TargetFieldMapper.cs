/*
 * Builds a client TargetField from a contract one by mapping its definition and freezing it with
 * AsReadOnly, then copying the name, ignore flag, selected type and value unchanged.
 */
using PriraTor.ConnectorHost.Client.Upload;

namespace PriraTor.ConnectorHost.Client.Mappers;

internal static class TargetFieldMapper
{
    public static TargetField Map(
        PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.TargetField input)
    {
        var definition = TargetFieldDefinitionMapper.Map(input.Definition);

        return new TargetField
        {
            Definition = definition.AsReadOnly(),
            IsIgnored = input.IsIgnored,
            Name = input.Name,
            SelectedType = input.SelectedType,
            Value = input.Value,
        };
    }
}
