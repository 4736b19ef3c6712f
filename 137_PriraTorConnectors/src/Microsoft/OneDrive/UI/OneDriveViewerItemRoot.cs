/*
 * Browse-viewer item built from a browse-object definition rather than a Graph object, used as a
 * root container.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI;

/// <summary>
/// Top level root not nested within any other containers.
/// </summary>
public class OneDriveViewerItemRoot(BrowseObjectDefinition root_folder) : OneDriveViewerItem(root_folder)
{
    public override void Initialise()
    {
        var browse_object = (BrowseObjectDefinition)BaseObject;

        Id = $"{browse_object.Id}";
        Name = browse_object.Description;
        // Tag holds the definition itself rather than a BrowseTypes constant, and Properties is
        // never set here, so it stays null.
        Tag = browse_object;
        ContainerType = ContainerTypes.Root;
    }
}
