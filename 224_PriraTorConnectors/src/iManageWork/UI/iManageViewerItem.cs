/*
 * Base for browse-window items that wrap a raw repository object; subclasses fill the display
 * fields from it in Initialise.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Collections.Generic;
using System.Windows.Media;

namespace PriraTor.Connectors.iManageWork.UI
{
    public class iManageViewerItem : IViewerItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public ImageSource Icon { get; set; }
        public Dictionary<string, object> Properties { get; set; }
        public IBrowseObjectDefinition Tag { get; set; }
        public ContainerTypes ContainerType { get; set; }
        public bool CanSelect { get; set; }
        
        // Holder for Base Object to populate the other fields
        public object BaseObject { get; set; }

        public iManageViewerItem(object base_object)
        {
            BaseObject = base_object;
            // Called only after BaseObject is assigned, because every override casts or switches
            // on it; it runs before any subclass constructor body.
            Initialise();
        }

        public virtual void Initialise() { }
    }
}
