/*
 * Adapts the static WindowManagerDeprecated helper to the IWindowManagerDeprecated interface.
 * Callers pass only the view type, presenter, title suffix, owner and start position, and the
 * adapter adds the config file and logger it was given when built.
 */
using System.Windows;
using System.Windows.Forms;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf
{
    /// <summary>
    /// <see cref="IWindowManagerDeprecated"/> over <see cref="WindowManagerDeprecated"/>: dialogs keep
    /// their positions in the application's config file.
    /// </summary>
    internal sealed class WindowManagerAdapterDeprecated : IWindowManagerDeprecated
    {
        private readonly Core.Common.AppContext _appContext;
        private readonly ILogger _logger;

        public WindowManagerAdapterDeprecated(Core.Common.AppContext app_context, ILogger logger)
        {
            _appContext = app_context;
            _logger = logger;
        }

        public bool? PositionAndSetTitleAndShowDialog<TView>(IPresenterDeprecated<Window> presenter, string title_suffix, IWin32Window owner, WindowStartPositions start_position = WindowStartPositions.Default)
            where TView : Window, new()
        {
            // The config file is read from the app context on each call rather than stored, so
            // every dialog uses whatever the context holds at the moment it opens.
            return WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<TView>(_appContext.ConfigFile, presenter, title_suffix, owner, _logger, start_position);
        }
    }
}
