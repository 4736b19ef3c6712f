/*
 * Turns a custom metadata record into a folder-type browse item, picking its browse type from the
 * record's WsType.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.UI
{
    internal class iManageViewerItemCustom : iManageViewerItem
    {
        public iManageViewerItemCustom(Custom custom) : base(custom) { }
        public override void Initialise()
        {
            Custom custom = (Custom)BaseObject;
            Id = custom.Id;
            Name = custom.Description;
            // Only the exact strings "custom1" and "custom2" map to CLIENT and MATTER; any other
            // value, null included, falls to CUSTOM.
            Tag = custom.WsType switch
            {
                "custom1" => BrowseTypes.CLIENT,
                "custom2" => BrowseTypes.MATTER,
                _ => BrowseTypes.CUSTOM,
            };
            ContainerType = ContainerTypes.Folder;
        }
    }
}
