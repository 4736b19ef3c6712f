/*
 * Turns raw mouse messages into five events: move, wheel, button up, button down and double-click,
 * each carrying a MouseEventArgs built from the current cursor and button state. Left, right,
 * middle and X buttons share one event per action.
 */
using System.Windows.Forms;

namespace PriraTor.Desktop.Common
{
    //
    // Handle mouse messages
    //
    internal class MouseMessageFilter : IMessageFilter
    {
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_RBUTTONDBLCLK = 0x0206;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_MBUTTONUP = 0x0208;
        private const int WM_MBUTTONDBLCLK = 0x0209;
        private const int WM_MOUSEWHEEL = 0x020A;
        private const int WM_XBUTTONDOWN = 0x020B;
        private const int WM_XBUTTONUP = 0x020C;
        private const int WM_XBUTTONDBLCLK = 0x020D;

        internal delegate void MouseFilterEvent(object sender, MouseEventArgs e,  out bool handled);
        public event MouseFilterEvent MouseMove;
        public event MouseFilterEvent MouseUp;
        public event MouseFilterEvent MouseDown;
        public event MouseFilterEvent MouseWheel;
        public event MouseFilterEvent MouseDoubleClick;

        /// <summary>
        /// Returning true stops dispatch. If there are several subscribers, the handled value
        /// written last wins, and the sender is null for handles that belong to no WinForms
        /// control.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            var handled = false;
            if (m.Msg == WM_MOUSEMOVE)
            {
                var position = Control.MousePosition;
                // The position comes from Control.MousePosition, in screen coordinates at filter
                // time, not from the message's lParam.
                MouseMove?.Invoke(Control.FromHandle(m.HWnd), new MouseEventArgs(Control.MouseButtons, 0, position.X, position.Y, 0), out handled);
            }
            else if (m.Msg == WM_MOUSEWHEEL)
            {
                var position = Control.MousePosition;
                // The wheel delta is the high word of WParam. For example, 0x00780000 shifted
                // right by 16 gives 120, and the short cast keeps the sign of the delta.
                MouseWheel?.Invoke(Control.FromHandle(m.HWnd), new MouseEventArgs(Control.MouseButtons, 0, position.X, position.Y, (short)((int)m.WParam >> 16)), out handled);    
            }
            else if (m.Msg == WM_LBUTTONUP || m.Msg == WM_RBUTTONUP || m.Msg == WM_MBUTTONUP || m.Msg == WM_XBUTTONUP)
            {
                var position = Control.MousePosition;
                MouseUp?.Invoke(Control.FromHandle(m.HWnd), new MouseEventArgs(Control.MouseButtons, 0, position.X, position.Y, 0), out handled);
            }
            else if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_MBUTTONDOWN || m.Msg == WM_XBUTTONDOWN )
            {
                var position = Control.MousePosition;
                // The click count is 1 for down and 2 for double-click; up and move events use 0.
                MouseDown?.Invoke(Control.FromHandle(m.HWnd), new MouseEventArgs(Control.MouseButtons, 1, position.X, position.Y, 0), out handled);
            }
            else if (m.Msg == WM_LBUTTONDBLCLK || m.Msg == WM_RBUTTONDBLCLK || m.Msg == WM_MBUTTONDBLCLK || m.Msg == WM_XBUTTONDBLCLK)
            {
                var position = Control.MousePosition;
                MouseDoubleClick?.Invoke(Control.FromHandle(m.HWnd), new MouseEventArgs(Control.MouseButtons, 2, position.X, position.Y, 0), out handled);
            }
            return handled;
        }
    }
}
