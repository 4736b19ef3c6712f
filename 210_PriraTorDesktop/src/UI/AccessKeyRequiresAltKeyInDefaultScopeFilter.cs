using System.Windows;
using System.Windows.Input;

namespace PriraTor.Desktop.UI
{
    /// <summary>
    /// Makes WPF access keys in a window's default scope fire only while Alt is held, as Windows Forms
    /// mnemonics do: a bare letter typed into a window then goes to the focused control instead of
    /// pressing the button that carries it. Registered once for every WPF element.
    /// </summary>
    internal static class AccessKeyRequiresAltKeyInDefaultScopeFilter
    {
        private static bool _registered;

        public static void Register()
        {
            if (_registered)
                return;

            _registered = true;
            EventManager.RegisterClassHandler(typeof(UIElement), AccessKeyManager.AccessKeyPressedEvent,
                new AccessKeyPressedEventHandler(OnAccessKeyPressed));
        }

        private static void OnAccessKeyPressed(object sender, AccessKeyPressedEventArgs e)
        {
            // A scope already set by an element (a menu, a popup) is left as it is.
            if (!e.Handled && e.Scope == null && (e.Target == null || ReferenceEquals(e.Target, sender)) && (Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt)
            {
                e.Target = null;
                e.Handled = true;
            }
        }
    }
}
