using System;
using System.Drawing;
using System.Runtime.InteropServices;
using PriraTor.Connectors.Shared.Core.IO.Windows.Interop;

namespace PriraTor.Connectors.Shared.Core.IO.Windows;

internal class FileSystemIcon
{
    /// <summary>
    /// Provides Windows Shell Icons for files based solely on their file extension
    /// </summary>
    /// <param name="path_name">File name with type</param>
    /// <param name="large_icon">Set to TRUE for a large icon, otherwise give a small icon</param>
    /// <returns>Requested Icon</returns>
    public static Icon RetrieveForFile(string path_name, bool large_icon)
    {
        var icon_flags = large_icon ? Win32.SHGetFileInfoFlags.LargeIcon : Win32.SHGetFileInfoFlags.SmallIcon;
        // UseFileAttributes makes the shell pick the icon from the extension alone, so the file
        // need not exist.
        var flags = Win32.SHGetFileInfoFlags.UseFileAttributes | Win32.SHGetFileInfoFlags.Icon | icon_flags;

        var file_info = new Win32.SHFILEINFO();
        var file_info_size = (uint)Marshal.SizeOf(file_info);

        try
        {
            Win32.SHGetFileInfo(path_name, Win32.FILE_ATTRIBUTE_NORMAL, ref file_info, file_info_size, (uint)flags);

            // A zero handle means the shell found no icon, and the method then returns null.
            var icon_handle = file_info.hIcon;

            // we need to clone it, as we need to DestroyIcon
            if (icon_handle != System.IntPtr.Zero)
            {
                using (var icon = Icon.FromHandle(icon_handle))
                {
                    // The clone owns its own icon data, so the shell handle can be destroyed in
                    // the finally block while the returned icon stays usable.
                    return (Icon)icon.Clone();
                }
            }
        }
        finally
        {
            // Cleanup
            if (file_info.hIcon != IntPtr.Zero)
            {
                // Clearing the handle after destroying it keeps a second cleanup from destroying
                // it twice.
                Win32.DestroyIcon(file_info.hIcon);
                file_info.hIcon = IntPtr.Zero;
            }
        }

        return null;
    }
}
