/*
 * Browse-viewer item for a Graph folder, keeping its id, its name, its creator's display name and
 * an optional user id for later id lookups.
 */
using System.Collections.Generic;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI;

public class OneDriveViewerItemFolder(DriveItem folder, string user_id = null) : OneDriveViewerItem(folder)
{
    public string UserId { get; set; } = user_id;

    public override void Initialise()
    {
        var drive_item = (DriveItem)BaseObject;

        Id = drive_item.Id;
        // The name is used as Graph returns it, with no fallback.
        Name = drive_item.Name;
        Tag = BrowseTypes.FOLDER;
        ContainerType = ContainerTypes.Folder;
        Properties = new Dictionary<string, object>
        {
            { "Owner", drive_item.CreatedBy?.User?.DisplayName }
        };
    }
}
