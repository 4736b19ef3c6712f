/*
 * Base viewer item that holds the wrapped object and lets subclasses fill the display fields from
 * it.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Collections.Generic;
using System.Windows.Media;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI
{
    public class OutlookViewerItem : IViewerItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public ImageSource Icon { get; set; }
        public Dictionary<string, object> Properties { get; set; }
        public IBrowseObjectDefinition Tag { get; set; }
        public ContainerTypes ContainerType { get; set; }
        public bool CanSelect { get; set; }

        public object BaseObject { get; set; }

        /// <summary>
        /// BaseObject is assigned before Initialise runs, because overrides read it.
        /// </summary>
        public OutlookViewerItem(object base_object)
        {
            BaseObject = base_object;

            // This virtual call runs a subclass's Initialise before that subclass's own
            // constructor body.
            Initialise();
        }

        public virtual void Initialise() { }
    }
}
