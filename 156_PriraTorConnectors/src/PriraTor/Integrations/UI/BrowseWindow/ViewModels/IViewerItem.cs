/*
 * A browse viewer item: identity, icon, property bag, scope tag, container kind, selectability and
 * wrapped BaseObject, plus an Initialise step.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public interface IViewerItem
{
    string Id { get; set; }
    string Name { get; set; }
    ImageSource Icon { get; set; }
    Dictionary<string, object> Properties { get; set; }
    IBrowseObjectDefinition Tag { get; set; }
    ContainerTypes ContainerType { get; set; }
    bool CanSelect { get; set; }
    object BaseObject { get; set; }
    void Initialise ();
}
