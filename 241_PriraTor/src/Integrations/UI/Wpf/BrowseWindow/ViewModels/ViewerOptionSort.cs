using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels
{
    /// <summary>
    /// Represents a view model for sort options in the Viewer.
    /// </summary>
    public class ViewerOptionSort : ViewerOptionSelected<SortTypes>
    {
        /// <summary>
        /// Initializes a new instance of the ViewerOptionSort class with the specified sort type.
        /// </summary>
        /// <param name="sort_type">The sort type associated with the option.</param>
        public ViewerOptionSort(SortTypes sort_type) : base(sort_type)
        {
            // An unrecognised sort type gives an empty Name, so the menu item is blank.
            this.Name = sort_type.GetNiceName();
        }
    }
}
