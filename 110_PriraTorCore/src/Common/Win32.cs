/*
 * Declares P/Invoke entry points for user32 GetGuiResources, which records the Win32 last error,
 * and kernel32 GlobalFree.
 */
namespace PriraTor.Core.Common
{
    internal class Win32
    {
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        internal static extern uint GetGuiResources(IntPtr hProcess, uint uiFlags);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern IntPtr GlobalFree(IntPtr handle);
    }
}
