using System.Collections.Generic;
using System.Windows.Media;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels
{
    public enum SortTypes
    {
        None,
        ByType,
        ByName,
        ById
    }

    public interface IViewerItem
    {
        // Key value of the browse item
        string Id { get; set; }

        // Name/text displayed in the browser
        string Name { get; set; }

        // Visual representation of the browse item. Can be a static thumbnail or an image
        ImageSource Icon { get; set; }

        // Extra data associated with this browse door. Can be used for searching or just meta-data associated with the browse item
        Dictionary <string, object> Properties { get; set; }

        // Tag of originating browse object (e.g. container or object type)
        IBrowseObjectDefinition Tag { get; set; }

        // The type of container (or none)
        ContainerTypes ContainerType { get; set; }

        /// <summary>
        /// When false, the item can be browsed but not returned as the selection.
        /// </summary>
        bool CanSelect { get; set; }

        /// <summary>
        /// Reference to originating object
        /// </summary>
        object BaseObject { get; set; }

        /// <summary>
        /// Called after the properties are set.
        /// </summary>
        void Initialise();
    }
}
