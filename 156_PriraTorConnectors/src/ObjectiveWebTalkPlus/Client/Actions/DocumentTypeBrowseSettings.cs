/*
 * Carries the caller's position, root types and expansion choice into the document-type browse
 * handlers.
 */
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

internal record DocumentTypeBrowseSettings
{
    public WindowPosition FormPosition { get; init; }
    public string[] RootObjectTypes { get; init; }
    public bool ExpandTopLevelNodes { get; init; }
}
