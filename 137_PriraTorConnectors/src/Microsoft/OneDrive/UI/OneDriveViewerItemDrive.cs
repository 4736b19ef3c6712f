/*
 * Browse-viewer item for a Graph drive, shown as a folder, with a fallback name and the creator's
 * display name as its owner.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI;

public class OneDriveViewerItemDrive(Drive root_folder, string user_id = null) : OneDriveViewerItem(root_folder)
{
    /// <summary>
    /// Uses the given user id, or else the id of the user who created the drive, and is null when
    /// both are missing.
    /// </summary>
    public string UserId { get; set; } = user_id ?? root_folder?.CreatedBy?.User?.Id;

    public override void Initialise()
    {
        var drive = (Drive)BaseObject;

        Id = drive.Id;
        Name = drive.Name ?? "Drive";
        Tag = BrowseTypes.DRIVE;
        ContainerType = ContainerTypes.Folder;
        Properties = new Dictionary<string, object>
        {
            { "Owner", drive.CreatedBy?.User?.DisplayName }
        };
    }
}
