using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels
{
    /// <summary>
    /// Represents an option with a display type associated with the Viewer.
    /// </summary>
    public class ViewerOptionDisplay : ViewerOptionSelected<DisplayTypes>
    {
        /// <summary>
        /// Initializes a new instance of the ViewerOptionDisplay class with the specified display type.
        /// </summary>
        /// <param name="display_type">The display type.</param>
        public ViewerOptionDisplay(DisplayTypes display_type) : base(display_type)
        {
            // An unrecognised display type gives an empty Name, so the menu item is blank.
            this.Name = display_type.GetNiceName();
        }
    }
}
