/*
 * Init-only record of keyword browse form options, compared member-wise rather than by reference.
 */
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;

internal record KeywordBrowseFormSettings
{
	public WindowPosition FormPosition{ get; init; }
	public string KeywordLibraryId{ get; init; }
	public bool ShowLibraries{ get; init; }
}
