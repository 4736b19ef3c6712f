/*
 * Browse-viewer item for a Graph user, shown as a folder, with the user's id as its only property.
 */
using System.Collections.Generic;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI;

public class OneDriveViewerItemUser(User user) : OneDriveViewerItem(user)
{
    public override void Initialise()
    {
        var graph_user = (User)BaseObject;

        Id = graph_user.Id;
        // DisplayName is used without a fallback, so the name can be null.
        Name = graph_user.DisplayName;
        Tag = BrowseTypes.USER;
        ContainerType = ContainerTypes.Folder;
        Properties = new Dictionary<string, object>
        {
            { "Id", graph_user.Id }
        };
    }
}
