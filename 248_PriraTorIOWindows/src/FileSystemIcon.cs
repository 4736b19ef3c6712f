using PriraTor.IO.Windows.Interop;
using System.Runtime.InteropServices;

namespace PriraTor.IO.Windows;

/// <summary>
/// Helper class for obtaining information from file system i.e. icon associated
/// with file extension.
/// </summary>
public class FileSystemIcon
{
    /// <summary>
    /// Returns the first associated icon for the file extension listed in the specified path.
    /// </summary>
    public static System.Drawing.Icon? RetrieveForFile(string path_name,
                                                       bool large_icon)
    {
        // SHGFI_LARGEICON and SHGFI_SMALLICON select the size; only one of them is passed per
        // call.
        Win32.SHGetFileInfoFlags flag_icon_size = large_icon
                                                      ? Win32.SHGetFileInfoFlags.SHGFI_LARGEICON
                                                      : Win32.SHGetFileInfoFlags.SHGFI_SMALLICON;

        var flag = Win32.SHGetFileInfoFlags.SHGFI_ICON |
                   Win32.SHGetFileInfoFlags.SHGFI_USEFILEATTRIBUTES |
                   flag_icon_size;

        var shinfo = new Win32.SHFILEINFO();

        uint size_shinfo = (uint)Marshal.SizeOf(shinfo);

        try
        {
            // SHGFI_USEFILEATTRIBUTES makes the shell resolve the icon from the extension and
            // FILE_ATTRIBUTE_NORMAL, so the path need not exist on disk.
            Win32.SHGetFileInfo(path_name,
                                Win32.FILE_ATTRIBUTE_NORMAL,
                                ref shinfo,
                                size_shinfo,
                                (uint)flag);

            if (shinfo.hIcon != IntPtr.Zero)
            {
                // The clone owns its own handle, which is why the shell handle can be destroyed in
                // the finally block without invalidating the returned icon.
                using var icon = System.Drawing.Icon.FromHandle(shinfo.hIcon);
                return (System.Drawing.Icon)icon.Clone();
            }
        }
        finally
        {
            // Cleanup
            if (shinfo.hIcon != IntPtr.Zero)
            {
                Win32.DestroyIcon(shinfo.hIcon);
                shinfo.hIcon = IntPtr.Zero;
            }
        }

        // Reached when the shell returned no icon handle; callers must handle null.
        return default;
    }
}
