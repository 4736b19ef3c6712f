using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms
{
    /// <summary>The colour state of a Windows progress bar: normal (green), error (red) or paused (yellow).</summary>
    internal enum ProgressBarStates
    {
        Normal = 1,
        Error = 2,
        Paused = 3,
    }

    internal static class ProgressBarStateExtensions
    {
        private const int PBM_SETSTATE = 0x0410;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        /// <summary>Shows the bar in the given state; a bar without a window yet is left as it is.</summary>
        public static void ModifyState(this ProgressBar progress_bar, ProgressBarStates state)
        {
            if (progress_bar.IsHandleCreated)
                SendMessage(progress_bar.Handle, PBM_SETSTATE, (IntPtr)(int)state, IntPtr.Zero);
        }
    }
}
