/*
 * Wraps a root browse definition as a top-level item, using the definition itself as the item's
 * Tag.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.iManageWork.UI
{
    public class iManageViewerItemRoot : iManageViewerItem
    {
        public iManageViewerItemRoot(BrowseObjectDefinition root_folder) : base(root_folder)
        {
        }
        public override void Initialise()
        {
            BrowseObjectDefinition root = (BrowseObjectDefinition)BaseObject;
            // Interpolation turns the Id into text whatever its type; a null Id gives an empty
            // string.
            Id = $"{root.Id}";
            Name = root.Description;
            Tag = root;
            ContainerType = ContainerTypes.Root;
        }
    }
}
