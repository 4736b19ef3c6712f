/*
 * Joins modules into one string with a three-bar delimiter and splits the string back. Each module
 * is handled by ModuleSerialiser, and its first error is prefixed with the module's position.
 */
namespace PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;

internal sealed class ModuleCollectionSerialiser
{
    private const string DELIMITER = " ||| ";

    public string Serialise(IEnumerable<Module> modules)
    {
        var module_serialiser = new ModuleSerialiser();
        return string.Join(DELIMITER, modules.Select(module_serialiser.Serialise));
    }

    public DeserialiseResult Deserialise(string input)
    {
        var result = new DeserialiseResult();

        // Null or empty input yields no modules and no errors.
        if (!string.IsNullOrEmpty(input))
        {
            var module_serialiser = new ModuleSerialiser();

            // Empty segments, such as one left by a trailing delimiter, are dropped and do not
            // count toward module numbers.
            var modules = input.Split([DELIMITER], StringSplitOptions.RemoveEmptyEntries);

            for (var module_index = 0; module_index < modules.Length; module_index++)
            {
                var module = modules[module_index];
                var module_deserialise_result = module_serialiser.Deserialise(module);

                // Modules with errors are still added, so Modules stays aligned with the numbered
                // segments. Only the first error of each is reported, e.g. "Module #2 - Parameter
                // 'PrefixCode' is missing".
                result.Modules.Add(module_deserialise_result.Module);

                if (module_deserialise_result.HasError)
                {
                    result.Errors.Add($"Module #{module_index + 1} - {module_deserialise_result.Errors.First()}");
                }
            }
        }

        return result;
    }

    public sealed class DeserialiseResult
    {
        public bool HasError => Errors.Any();
        public List<Module> Modules { get; } = new();
        public List<string> Errors { get; } = new();
    }
}
