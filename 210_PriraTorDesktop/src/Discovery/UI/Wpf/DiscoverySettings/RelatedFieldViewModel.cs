/*
 * A plain data pair of an index and a name, with no change notification.
 */
namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;

internal sealed class RelatedFieldViewModel
{
    public required int Index { get; set; }
    public required string Name { get; set; }
}
