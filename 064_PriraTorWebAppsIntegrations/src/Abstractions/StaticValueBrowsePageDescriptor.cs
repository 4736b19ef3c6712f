/*
 * A page number plus provider-specific string properties.
 */
namespace PriraTor.WebApps.Integrations.Abstractions;

public sealed class StaticValueBrowsePageDescriptor
{
    public required int Number { get; init; }

    public required Dictionary<string, string> Properties { get; init; }
}
