using System.Windows.Media;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

/// <summary>
/// Describes a way of displaying various objects in a standard manner
/// </summary>
public interface IViewerItem
{
    /// <summary>
    ///     The user-specified Id.
    /// </summary>
    string Id { get; set; }

    /// <summary>
    ///     The primary name used to display the object.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    ///     An optional icon.
    /// </summary>
    ImageSource? Icon { get; set; }

    /// <summary>
    ///     Summary information to display to the user.
    /// </summary>
    Dictionary<string, object?>? Properties { get; set; }

    /// <summary>
    ///     This object's tag.  Calling the "ExpandViewerItem" callback will
    ///     supply the researched result to its supplied "Tag".
    /// </summary>
    IBrowseObjectDefinition Tag { get; set; }

    /// <summary>
    ///     The type of container this object is.
    /// </summary>
    ContainerTypes ContainerType { get; set; }

    /// <summary>
    ///     Allows the user to elect this item as the resource to open
    /// </summary>
    bool CanSelect { get; set; }

    /// <summary>
    ///     The encapsulated object
    /// </summary>
    object? BaseObject { get; set; }


    /// <summary>
    ///     Initialises this instance
    /// </summary>
    void Initialise();
}

/// <summary>
///     Defines the type of objects available in the viewer
/// </summary>
public enum ContainerTypes
{
    /// <summary>
    ///     Not a valid location anywhere (or the object is not a valid location)
    /// </summary>
    None,

    /// <summary>
    ///     The object is a root location
    /// </summary>
    Root,

    /// <summary>
    ///     The object is a non-root folder
    /// </summary>
    Folder,

    /// <summary>
    ///     The object was opened from a search
    /// </summary>
    SearchResults
}

/// <summary>
///     The property sorting mechanism to use
/// </summary>
public enum SortTypes
{
    /// <summary>
    ///     No Sorting
    /// </summary>
    None,

    /// <summary>
    ///     Sorts by the Type of the object
    /// </summary>
    ByType,

    /// <summary>
    ///     Sorts by the Name of the object
    /// </summary>
    ByName,

    /// <summary>
    ///     Sorts by the Id of the object
    /// </summary>
    ById
}

/// <summary>
///     Defines the display types for the system
/// </summary>
public enum DisplayTypes
{
    /// <summary>
    ///     Display as Tiles
    /// </summary>
    Tiles,

    /// <summary>
    ///     Display as a List
    /// </summary>
    List
}
