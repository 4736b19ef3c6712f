namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels {
	/// <summary>
	/// Marks what a viewer item represents; SearchResults is a container alongside folders and
	/// roots.
	/// </summary>
	public enum ContainerTypes {
		None,
		Root,
		Folder,
		SearchResults,
		// The names the browse window's breadcrumbs (241) give a root and a folder.
		Group = Root,
		Object = Folder
	}
}
