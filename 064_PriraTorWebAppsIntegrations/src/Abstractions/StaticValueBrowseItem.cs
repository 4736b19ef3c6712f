/*
 * An item can be chosen by default, because Selectable is true unless an initializer sets it.
 */
namespace PriraTor.WebApps.Integrations.Abstractions;

public sealed class StaticValueBrowseItem
{
    public bool Selectable { get; init; } = true;
    public required Dictionary<string, string> Properties { get; init; }
    public required string Value { get; init; }
}
