/*
 * Builds a folder-type browse item from a folder, a tab or a folder shortcut, taking Id and Name
 * from whichever it wraps. Shortcuts use their target's Id, which is null when there is no target.
 * Every item is tagged FOLDER with a Folder container type.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.UI
{
    public class iManageViewerItemFolder : iManageViewerItem
    {
        public iManageViewerItemFolder(Folder folder) : base(folder) { }
        public iManageViewerItemFolder(Tab tab) : base(tab) { }
        public iManageViewerItemFolder(FolderShortcut folder_shortcut) : base(folder_shortcut) { }
        public override void Initialise()
        {
            switch (BaseObject)
            {
                case Folder folder:
                    Id = folder.Id;
                    Name = folder.Name;
                    break;
                case Tab tab:
                    Id = tab.Id;
                    Name = tab.Name;
                    break;
                case FolderShortcut folder_shortcut:
                    Id = folder_shortcut.Target?.Id;
                    Name = folder_shortcut.Name;
                    break;
            }
            // Applied outside the switch, so a null BaseObject still gets these.
            Tag = BrowseTypes.FOLDER;
            ContainerType = ContainerTypes.Folder;
        }
    }
}
