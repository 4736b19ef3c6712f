/*
 * Turns a contract FieldSet into a client FieldSet by mapping its definition and freezing it with
 * AsReadOnly. It then adds mapped plain fields, followed by nested field sets, which are mapped by
 * recursion.
 */
using PriraTor.ConnectorHost.Client.Upload;

namespace PriraTor.ConnectorHost.Client.Mappers;

internal static class FieldSetMapper
{
    public static FieldSet Map(PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.FieldSet input)
    {
        var definition = FieldSetDefinitionMapper.Map(input.Definition);

        var fields = new FieldSet
        {
            Definition = definition.AsReadOnly(),
            IsIgnored = input.IsIgnored,
            Name = input.Name,
        };

        // Null child lists are skipped as if empty.
        foreach (var item in input.Fields ?? [])
        {
            var mapped = TargetFieldMapper.Map(item);

            fields.Add(mapped);
        }

        foreach (var item in input.FieldSets ?? [])
        {
            var mapped = Map(item);

            fields.Add(mapped);
        }

        return fields;
    }

}
