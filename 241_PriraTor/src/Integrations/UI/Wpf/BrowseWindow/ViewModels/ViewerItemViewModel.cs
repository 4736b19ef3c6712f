using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.Windows.Media;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels
{
    /// <summary>
    /// Abstract class serving as a wrapper for common properties and behaviors between container and end object view models.
    /// </summary>
    public abstract class ViewerItemViewModel : ObservableObject, IViewerItem
    {
        public object BaseObject { get; set; }
        public virtual string Id { get; set; }
        public virtual string Name { get; set; }
        public virtual ImageSource Icon { get; set; }
        public virtual Dictionary<string, object> Properties { get; set; }
        public virtual IBrowseObjectDefinition Tag { get; set; }
        public virtual ContainerTypes ContainerType { get; set; }
        public virtual bool CanSelect { get; set; }

        /// <summary>
        /// Initializes a new instance of the ViewerItemViewModel class.
        /// </summary>
        /// <param name="base_object">The base object associated with the view model.</param>
        public ViewerItemViewModel(object base_object)
        {
            // BaseObject is set before Initialise runs, so overrides can read it.
            BaseObject = base_object;
            // Calling a virtual from the constructor runs a derived override before the derived
            // constructor body, so overrides must not depend on fields that constructor assigns.
            Initialise();
        }

        /// <summary>
        /// Initialise the ViewerItemViewModel.
        /// To be implemented in derived classes.
        /// </summary>
        public virtual void Initialise() { }
    }
}
