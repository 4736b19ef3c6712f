using Interop.TRIMSDK;
using System.Collections.Generic;
using System.Windows.Media;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels
{
    /// <summary>
    /// A representation of an object that can be displayed within the UI.
    /// </summary>
    public interface IViewerItem
    {
        /// <summary>
        /// An identifier for the item.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// A name for the item.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// An icon for this item.
        /// </summary>
        ImageSource Icon { get; set; }

        /// <summary>
        /// Specific properties that are related to this item, these can optionally be displayed in the UI.
        /// </summary>
        Dictionary<string, object> Properties { get; set; }

        /// <summary>
        /// A complex object that is related to this item, may be <see langword="null"/>.
        /// </summary>
        IBrowseObjectDefinition Tag { get; set; }

        /// <summary>
        /// A property indicating the container type for this object (folder, subfolder, volume).
        /// </summary>
        ContainerTypes ContainerType { get; set; }

        /// <summary>
        /// Per the hooks visual indicator if the backing object can be selected for some action. This
        /// is optional.
        /// </summary>
        bool CanSelect { get; set; }

        /// <summary>
        /// The underlying object this item represents.
        /// </summary>
        object BaseObject { get; set; }

        /// <summary>
        /// Initialises the item.
        /// </summary>
        void Initialise();
    }
}
