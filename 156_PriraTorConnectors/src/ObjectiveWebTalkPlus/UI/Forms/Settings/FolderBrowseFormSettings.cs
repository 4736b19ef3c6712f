/*
 * Record of folder browse form options whose properties can be set only in an object initializer,
 * and whose instances compare equal when every property value matches.
 */
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;

public record FolderBrowseFormSettings
{
	public WindowPosition FormPosition{ get; init; }
	public string ParentFolderId{ get; init; }
	public bool DisplayDocuments{ get; init; }
	public bool ExpandSearchResults{ get; init; }
	public bool AllowMultiSelect{ get; init; }
}
