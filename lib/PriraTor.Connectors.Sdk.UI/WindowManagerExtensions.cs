using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// ShowDialog in the form the FTP connector (117) calls it: setup_form runs before the form shows, as the
    /// window manager's pre_show_event.
    /// </summary>
    public static class WindowManagerExtensions
    {
        public static DialogResult ShowDialog(this IWindowManager window_manager, Form form, ISetting position, IntPtr? owner_handle,
            WindowStartupLocation fallback_startup_location, Func<bool> setup_form)
            => window_manager.ShowDialog(form, position, owner_handle, fallback_startup_location, pre_show_event: setup_form);
    }
}
