/*
 * Sort orders for viewer items; None is zero and so the default.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels {
	public enum SortTypes {
		None,
		ByType,
		ByName,
		ById
	}
}
