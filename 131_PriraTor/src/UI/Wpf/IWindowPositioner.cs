using PriraTor.Connectors.Sdk.Client;
using System.Windows;
using Screen = System.Windows.Forms.Screen;

namespace PriraTor.UI.Wpf
{
    /// <summary>
    /// The position is stored in settings and is clamped to the screens currently present.
    /// </summary>
    public interface IWindowPositioner
    {
        /// <summary>
        /// Apply a previously saved <see cref="WindowPosition"/> in settings to the window.
        /// This ensures the window will be visible on the screen by taking into account
        /// the position may have been saved with two screens, but the user currently only has one.
        /// </summary>
        /// <param name="window"></param>
        void ApplyPosition(Window window);

        /// <summary>
        /// Save the current <see cref="WindowPosition"/> of the window to settings.
        /// </summary>
        /// <param name="window"></param>
        void RememberPosition(Window window);
    }
}
