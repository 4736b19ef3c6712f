/*
 * Immutable settings for a member browse form: an optional window position and the id of the
 * parent group.
 */
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    internal record MemberBrowseSettings
    {
        public WindowPosition? FormPosition { get; init; }

        public string ParentGroupId { get; init; }
    }
}
