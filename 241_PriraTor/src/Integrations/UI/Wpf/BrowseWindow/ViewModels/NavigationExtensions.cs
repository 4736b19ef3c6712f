using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels
{
    /// <summary>
    /// Provides extensions for navigation operations.
    /// </summary>
    internal static class NavigationExtensions
    {
        /// <summary>
        /// Provides the display name for the specified sort type.
        /// </summary>
        /// <param name="mode">The sort mode for which to get the display name.</param>
        /// <returns>The display name for the specified sort mode, or an empty string if the mode is unrecognized.</returns>
        /// <remarks>
        /// This can be limited or changed to support the localization process.
        /// </remarks>
        public static string GetNiceName(this SortTypes mode)
        {
            // Values outside these cases fall through to an empty string, so an option built from
            // them shows a blank name.
            switch (mode)
            {
                case SortTypes.None:
                    return "No Sorting";

                case SortTypes.ByType:
                    return "Sort by Type"; 

                case SortTypes.ByName:
                    return "Sort by Name";

                case SortTypes.ById:
                    return "Sort by Id";

                default:
                    break;
            }

            // An empty result is valid; callers must not rely on a non-empty label.
            return string.Empty;
        }

        /// <summary>
        /// Provides the display name for the specified display type.
        /// </summary>
        /// <param name="mode">The display mode for which to get the display name.</param>
        /// <returns>The display name for the specified display mode, or an empty string if the mode is unrecognized.</returns>
        /// <remarks>
        /// This can be limited or changed to support the localization process.
        /// </remarks>
        public static string GetNiceName(this DisplayTypes mode)
        {
            // Only Tiles and List have labels; any other DisplayTypes value yields an empty
            // string.
            switch (mode)
            {
                case DisplayTypes.Tiles:
                    return "Tiles";
                
                case DisplayTypes.List:
                    return "List";
                   

                default:
                    break;
            }

            return string.Empty;
        }
    }
}
