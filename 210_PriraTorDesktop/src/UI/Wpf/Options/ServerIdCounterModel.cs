/*
 * Init-only record holding a display name, a name and a missing flag; instances compare by value.
 */
namespace PriraTor.Desktop.UI.Wpf.Options;

internal record ServerIdCounterModel
{
    public required string DisplayName { get; init; }
    public required string Name { get; init; }
    public bool IsMissing { get; init; }
}
