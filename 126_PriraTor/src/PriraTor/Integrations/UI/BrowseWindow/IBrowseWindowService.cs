using System;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow;

/* Description
 * This will display a standard microsoft tree view control with icons. The application must supply a call back function 
 * that will populate the tree by using the parent pIDL (Path Identified List). The calling application can also optionally 
 * supply a callback that will be called when the user has clicked on an item. So when navigating the tree if they encounter 
 * something like a way of handling the choice at the time. This will be a choice that the application programmer makes. 
 * When the user selects an item using the control the funciton will return a string with the path in it once the user has 
 * selected an item, or a list of items if multi selections are supported.

 * This connector now includes an option to search the database by either using the index or database directly (Autoloc) see 
 * new BeltafenScripts "DQ" for more information.

 * For Autoloc, all records will be visible based on the users security permissions. For browse will not show any items that 
 * the user does not have visibility of.

 * Note: there is some additional configuration required for the Autoloc set of settings.*/
public interface IBrowseWindowService {

  /// <summary>
  /// Returns one viewer item with the smallest (specifically: full_path.Length) retriever_id.
  /// </summary>
  public (ActionResult, IViewerItem) ShowBrowseWindow(IBrowseWindowBaseMediator mediator,
    string root_folder_id = null,
    IntPtr? owner_handle = null,
    IBrowseWindowSettings settings = null);
}

/// <summary>
/// Every optional argument of ShowBrowseWindow defaults to null, including settings, so
/// implementations must work when no settings are given.
/// </summary>
public interface IBrowseWindowSettings {

  /// <summary>
  /// This is qualified because only Sdk.Client is imported; "Connectors" resolves to
  /// PriraTor.Connectors from the enclosing namespace.
  /// </summary>
  public Connectors.Sdk.UI.WindowPosition FormPosition {get; set;}

  /// <summary>
  /// Tiles is zero, so an unset value selects Tiles.
  /// </summary>
  public DisplayTypes DisplayType {get; set;}

  public SortTypes SortType {get; set;}
}
