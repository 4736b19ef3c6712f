/*
 * Builds a workspace browse item from a workspace or a workspace shortcut, tagged WORKSPACE and
 * shown as a folder container. A shortcut takes its own Name and its target's Id, or null when the
 * target is missing.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.UI
{
    internal class iManageViewerItemWorkspace : iManageViewerItem
    {
        public iManageViewerItemWorkspace(Workspace workspace) : base(workspace)
        {
        }
        public iManageViewerItemWorkspace(WorkspaceShortcut workspace_shortcut) : base(workspace_shortcut)
        {
        }
        public override void Initialise()
        {
            switch (BaseObject)
            {
                case Workspace workspace:
                    Id = workspace.Id;
                    Name = workspace.Name;
                    break;
                case WorkspaceShortcut workspace_shortcut:
                    Id = workspace_shortcut.Target?.Id;
                    Name = workspace_shortcut.Name;
                    break;
            }
            // Set after the switch, so even an unmatched null BaseObject is tagged.
            Tag = BrowseTypes.WORKSPACE;
            ContainerType = ContainerTypes.Folder;
        }
    }
}
