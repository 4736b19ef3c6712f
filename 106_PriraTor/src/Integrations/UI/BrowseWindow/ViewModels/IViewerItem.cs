/*
 * One entry in the browse viewer, holding id, name, icon, a free-form property bag, an object
 * definition tag, container type, selectability and the underlying source object, with Initialise
 * to prepare it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels
{
    public interface IViewerItem
    {
        string Id { get; set; }
        string Name { get; set; }
        ImageSource Icon { get; set; }
        Dictionary<string, Object> Properties { get; set; }
        IBrowseObjectDefinition Tag { get; set; }
        ContainerTypes ContainerType { get; set; }
        bool CanSelect { get; set; }
        object BaseObject { get; set; }

        void Initialise();
    }
}
