/*
 * Record of options for a document type browse form, fixed at creation by init-only properties,
 * with member-wise equality.
 */
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;

public record DocTypeBrowseFormSettings
{
	public WindowPosition FormPosition{ get; init; }
	public DocumentTypeBrowseModes BrowseMode{ get; init; }
	public string[] RootObjectTypes{ get; init; }
	public bool ExpandTopLevelNodes{ get; init; } = false;
}
