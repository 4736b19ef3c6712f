/*
 * Browse item container kinds and the two display modes, tiles and list.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public enum ContainerTypes {
  None,
  Root,
  Folder,
  SearchResults
}

public enum DisplayTypes {
  Tiles,
  List
}
