/*
 * Browse view layouts; Tiles is zero and so the default value.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels {
	public enum DisplayTypes {
		Tiles,
		List
	}
}
