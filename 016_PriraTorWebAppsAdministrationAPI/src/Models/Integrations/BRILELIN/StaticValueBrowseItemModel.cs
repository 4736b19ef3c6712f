/*
 * One browse result: a value, a property map and whether the user may select it.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public sealed class StaticValueBrowseItemModel
{
    public required string Value { get; init; }

    public required Dictionary<string, string> Properties { get; init; }

    public required bool Selectable { get; init; }
}
