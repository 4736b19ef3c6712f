/*
 * Passes raw key-down and key-up messages, including the system-key variants, to subscribers
 * before WinForms dispatches them. Each of the four message types raises its own event, with the
 * target control as sender.
 */
using System.Windows.Forms;

namespace PriraTor.Desktop.Common
{
    //
    // Handle Keyboard keydown and keyup messages
    //
    internal class KeyboardMessageFilter : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;

        internal delegate void KeyFilterEvent(object sender, out bool handled);

        public event KeyFilterEvent KeyDown;
        public event KeyFilterEvent KeyUp;
        public event KeyFilterEvent SysKeyDown;
        public event KeyFilterEvent SysKeyUp;

        /// <summary>
        /// Returning true stops dispatch. If there are several subscribers, the handled value
        /// written last wins. The sender is null when the window handle belongs to no WinForms
        /// control.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            var handled = false;
            if (m.Msg == WM_KEYDOWN)
            {
                KeyDown?.Invoke(Control.FromHandle(m.HWnd), out handled);
            }
            else if (m.Msg == WM_KEYUP)
            {
                KeyUp?.Invoke(Control.FromHandle(m.HWnd), out handled);
            }
            else if (m.Msg == WM_SYSKEYDOWN)
            {
                SysKeyDown?.Invoke(Control.FromHandle(m.HWnd), out handled);
            }
            else if (m.Msg == WM_SYSKEYUP)
            {
                SysKeyUp?.Invoke(Control.FromHandle(m.HWnd), out handled);
            }

            return handled;
        }
    }
}
