/*
 * Selectable entry pairing a name with an Id and a NotFound flag.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

internal class OutputTargetOption
{
    public required string Name { get; init; } = null!;
    public required string Id { get; init; } = null!;
    public bool NotFound { get; init; }
}
