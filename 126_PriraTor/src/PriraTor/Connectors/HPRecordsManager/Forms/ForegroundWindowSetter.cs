using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace PriraTor.Connectors.HPRecordsManager.Forms
{
    /// <summary>
    ///     Provides a static method allowing a form to be brought to the foreground.
    /// </summary>
    internal class ForegroundWindowSetter
    {
        #region Methods
        /// <summary>
        ///     Retrieves a handle to the foreground window.
        /// </summary>
        /// <returns>The handle of the foreground window.</returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern nint GetForegroundWindow();
        /// <summary>
        ///     Brings the thread that created the specified window into the foreground and activates the window.
        /// </summary>
        /// <param name="hWnd">The handle of window that should be activated and brought to the foreground.</param>
        /// <returns>Whether the window was activated.</returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetForegroundWindow(nint hWnd);
        /// <summary>
        ///     Retrieves the identifier of the thread that created the specified window and, optionally, the identifier of the process that created the window.
        /// </summary>
        /// <param name="hWnd">The handle of the window.</param>
        /// <param name="ProcessId">A pointer that receives the process identifier, or zero if it is not needed.</param>
        /// <returns>The identifier of the thread that created the window.</returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern nint GetWindowThreadProcessId(nint hWnd, nint ProcessId);
        /// <summary>
        ///     Attaches the input processing mechanism of one thread to that of another thread.
        /// </summary>
        /// <param name="idAttach">
        ///     The identifier of the thread to be attached to another thread. The thread to be attached
        ///     cannot be a system thread.
        /// </param>
        /// <param name="idAttachTo">The identifier of the thread to which idAttach will be attached.</param>
        /// <param name="fAttach">TRUE to attach the threads; FALSE to detach the threads.</param>
        /// <returns>Whether the attachment was successful.</returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool AttachThreadInput(nint idAttach, nint idAttachTo, bool fAttach);
        /// <summary>
        ///     Brings the thread that created the specified window into the foreground and activates the window.
        /// </summary>
        /// <param name="window_handle">The handle of window that should be activated and brought to the foreground.</param>
        public static void Set(nint window_handle)
        {
            // Both thread identifiers are read because activation can only be forced by sharing
            // input with the thread that owns the current foreground window.
            nint window_handle_threads = GetWindowThreadProcessId(window_handle, IntPtr.Zero);
            nint foreground_handle_threadc = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);

            // When the target already shares the foreground thread, no attachment is needed and
            // the call below is enough.
            if (foreground_handle_threadc != window_handle_threads)
            {
                // With a debugger attached the steps are skipped, so the window is not forced
                // forward while debugging.
                if (!Debugger.IsAttached)
                {
                    // Attaching input makes the two threads share foreground state, which lets
                    // SetForegroundWindow succeed even though another program has focus.
                    AttachThreadInput(window_handle_threads, foreground_handle_threadc, true);
                    SetForegroundWindow(window_handle);
                    // Detaching right afterwards keeps the two threads from sharing input any
                    // longer than the activation needs.
                    AttachThreadInput(window_handle_threads, foreground_handle_threadc, false);
                }
            }
            else
            {
                SetForegroundWindow(window_handle);
            }
        }
        #endregion
    }
}
