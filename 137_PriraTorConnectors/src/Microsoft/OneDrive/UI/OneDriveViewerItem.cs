/*
 * Base browse-viewer item that wraps a Graph or browse object and fills its display fields through
 * an overridable Initialise step, which the constructor calls right after storing that object.
 */
using System.Collections.Generic;
using System.Windows.Media;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI;

public class OneDriveViewerItem : IViewerItem
{
    public OneDriveViewerItem(object base_object)
    {
        BaseObject = base_object;
        // BaseObject must be set before this call, because each override shown casts it, and
        // Initialise runs inside the base constructor, before any derived constructor body.
        Initialise();
    }

    public string Id { get; set; }

    public string Name { get; set; }

    public ImageSource Icon { get; set; }

    public Dictionary<string, object> Properties { get; set; }

    public IBrowseObjectDefinition Tag { get; set; }

    public ContainerTypes ContainerType { get; set; }

    public bool CanSelect { get; set; }

    public object BaseObject { get; set; }

    public virtual void Initialise()
    {
    }
}
