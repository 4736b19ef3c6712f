using System.Windows;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Desktop.UI.Wpf;

/// <summary>
/// A WPF message box that can be shown from any thread: it runs on the owner's dispatcher, and is shown over the
/// owner only while that window is open (a closed or missing owner gives an unowned box).
/// </summary>
internal static class SafeMessageBox
{
    public static MessageBoxResult Show(Window? owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon)
    {
        if (owner == null)
            return MessageBox.Show(message, caption, button, icon);

        if (!owner.Dispatcher.CheckAccess())
            return owner.Dispatcher.Invoke(() => Show(owner, message, caption, button, icon));

        return owner.IsLoaded
            ? MessageBox.Show(owner, message, caption, button, icon)
            : MessageBox.Show(message, caption, button, icon);
    }
}
