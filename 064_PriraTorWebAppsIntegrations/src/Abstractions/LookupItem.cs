/*
 * A lookup entry: a name and value pair plus any further string attributes.
 */
namespace PriraTor.WebApps.Integrations.Abstractions; 

public sealed class LookupItem
{
    public required string Name { get; init; }

    public required string Value { get; init; }

    public required Dictionary<string, string> Attributes { get; init; }
}
