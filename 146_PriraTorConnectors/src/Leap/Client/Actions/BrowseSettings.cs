/*
 * Holds the one browse option read from field settings: whether several entries may be chosen.
 */
namespace PriraTor.Connectors.Leap.Client.Actions;

internal record BrowseSettings
{
    public bool AllowMultiSelect { get; init; }
}
