/*
 * Pairs a name with an optional key that defaults to null.
 */
namespace PriraTor.Connectors.DocuShare.Client.Actions;

struct ObjectPropertySelector(string name, string key = null)
{
    public string Name { get; } = name;
    public string Key { get; } = key;
}
