/*
 * Immutable holder for an optional form window position and keyword library id.
 */
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    internal record KeywordBrowseSettings
    {
        public WindowPosition? FormPosition { get; init; }
        public string? KeywordLibraryId { get; init; }
    }
}
