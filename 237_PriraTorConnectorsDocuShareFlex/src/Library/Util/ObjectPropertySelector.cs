/*
 * Read-only value pair holding a name and a key, set once at construction.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library.Util;

internal struct ObjectPropertySelector(string name, string key)
{
    public string Name { get; } = name;
    public string Key {get; } = key;
}
