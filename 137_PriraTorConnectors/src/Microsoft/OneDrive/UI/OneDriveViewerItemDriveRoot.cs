/*
 * Browse-viewer item for a Graph drive at the top of a tree; unlike the drive item, it is marked
 * as a root container.
 */
using System.Collections.Generic;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI;

public class OneDriveViewerItemDriveRoot(Drive root_folder, string user_id = null) : OneDriveViewerItem(root_folder)
{
    /// <summary>
    /// Unlike the drive item, this does not fall back to the creator's id, so UserId stays null
    /// when none is passed.
    /// </summary>
    public string UserId { get; set; } = user_id;

    public override void Initialise()
    {
        var drive = (Drive)BaseObject;

        Id = drive.Id;
        Name = drive.Name ?? "Drive";
        Tag = BrowseTypes.DRIVE;
        ContainerType = ContainerTypes.Root;
        Properties = new Dictionary<string, object>
        {
            { "Owner", drive.CreatedBy?.User?.DisplayName }
        };
    }
}
