/*
 * Wraps a browse object definition, such as the mailbox type, as the non-folder root of the tree.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI
{
    public class OutlookViewerItemRoot : OutlookViewerItem
    {
        public OutlookViewerItemRoot(BrowseObjectDefinition root_folder) : base(root_folder)
        {
        }

        /// <summary>
        /// Properties is left unset for the root.
        /// </summary>
        public override void Initialise()
        {
            var root_folder = (BrowseObjectDefinition)BaseObject;

            // The definition's id is formatted as text to serve as the item Id, which
            // CreateFolderAsync uses as the parent id.
            Id = $"{root_folder.Id}";
            Name = root_folder.Description;

            Tag = root_folder;
            ContainerType = ContainerTypes.Root;
        }
    }
}
