/*
 * Browse-viewer item for a Graph site, shown as a folder.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI;

public class OneDriveViewerItemSite(Site root_folder) : OneDriveViewerItem(root_folder)
{
    public override void Initialise()
    {
        var site = (Site)BaseObject;

        Id = site.Id;
        // A null or empty display name falls back to "Root Site"; Properties is never set here.
        Name = !string.IsNullOrEmpty(site.DisplayName) ? site.DisplayName : "Root Site";
        ContainerType = ContainerTypes.Folder;
        Tag = BrowseTypes.SITE;
    }
}
