/*
 * Converts one module to and from a line of five fields joined by a two-bar delimiter, in the
 * order DisplayName, SearchId, PrefixCode, DataField, Description. Parsing records every field
 * problem instead of stopping at the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;

internal sealed class ModuleSerialiser
{
    private const string DELIMITER = " || ";

    internal sealed class DeserialiseResult
    {
        public bool HasError => Errors.Any();

        public Module Module { get; } = new();
        public List<string> Errors { get; } = new();
    }

    public string Serialise(Module module)
    {
        var values = new[]
        {
            module.DisplayName,
            module.SearchId,
            module.PrefixCode,
            module.DataField,
            module.Description
        };

        // Null fields become empty text, which Deserialise then reports as blank.
        return string.Join(DELIMITER, values);
    }

    public DeserialiseResult Deserialise(string input)
    {
        var result = new DeserialiseResult();

        if (string.IsNullOrEmpty(input))
        {
            result.Errors.Add("Unable to parse null string");
            return result;
        }

        // Empty parts are kept, so a blank field stays in its slot and is reported instead of
        // shifting later fields. Parts beyond the fifth are ignored.
        var module_parts = input.Split([DELIMITER], StringSplitOptions.None);

        // A missing or blank part adds an error and returns empty text, so every Module field ends
        // non-null. For example, "A || 1" yields three 'missing' errors.
        string TryReadModulePart(int index, string display_name)
        {
            if (index >= module_parts.Length)
            {
                result.Errors.Add($"Parameter '{display_name}' is missing");
                return string.Empty;
            }

            if (string.IsNullOrEmpty(module_parts[index]))
            {
                result.Errors.Add($"Parameter '{display_name}' cannot be blank");
                return string.Empty;
            }

            return module_parts[index];
        }

        result.Module.DisplayName = TryReadModulePart(0, nameof(result.Module.DisplayName));
        result.Module.SearchId    = TryReadModulePart(1, nameof(result.Module.SearchId));
        result.Module.PrefixCode  = TryReadModulePart(2, nameof(result.Module.PrefixCode));
        result.Module.DataField   = TryReadModulePart(3, nameof(result.Module.DataField));
        result.Module.Description = TryReadModulePart(4, nameof(result.Module.Description));

        return result;
    }
}
