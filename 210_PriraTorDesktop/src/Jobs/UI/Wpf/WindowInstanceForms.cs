using System.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf
{
    /// <summary>
    /// The instance form the job editors' presenters attach the logger key bindings in (View.AttachLoggerKeyBindings).
    /// </summary>
    internal static class WindowLoggerKeyBindingsForm
    {
        public static void AttachLoggerKeyBindings(this UIElement window, ILogger logger) => WindowManagerDeprecated.AttachLoggerKeyBindings(window, logger);
    }
}

namespace PriraTor.Desktop.Testing
{
    /// <summary>
    /// The instance form the job editors' presenters attach the test steps' events in (View.AttachAnyTestingEvents).
    /// </summary>
    internal static class WindowTestingEventsForm
    {
        public static void AttachAnyTestingEvents(this Window window) => FenveTiaOrWindow.AttachAnyTestingEvents(window);
    }
}
