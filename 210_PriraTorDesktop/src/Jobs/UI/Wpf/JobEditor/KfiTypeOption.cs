/*
 * Selectable entry pairing a name with a Uid and a NotFound flag.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

internal class KfiTypeOption
{
    public required string Name { get; init; } = null!;
    public required string Uid { get; init; } = null!;
    public bool NotFound { get; init; }
}
