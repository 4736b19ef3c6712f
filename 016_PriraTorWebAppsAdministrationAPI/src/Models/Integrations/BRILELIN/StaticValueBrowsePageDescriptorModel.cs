/*
 * Identifies a browse page by its number plus arbitrary string properties.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public sealed class StaticValueBrowsePageDescriptorModel
{
    public required int Number { get; init; }
    public required Dictionary<string, string> Properties { get; init; }
}
