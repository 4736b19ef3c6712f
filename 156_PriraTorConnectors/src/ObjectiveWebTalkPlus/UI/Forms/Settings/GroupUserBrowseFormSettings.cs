/*
 * Init-only record carrying the window position, browse mode and parent group for a group and user
 * browse form.
 */
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;

public record GroupUserBrowseFormSettings
{
	public WindowPosition FormPosition{ get; init; }
	public GroupUserBrowseModeEnum BrowseMode{ get; init; }
	public string ParentGroupId{ get; init; }
}
