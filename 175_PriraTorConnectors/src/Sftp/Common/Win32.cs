/*
 * Declares Windows shell interop: SHGetFileInfo fills an SHFILEINFO for a path, and any icon
 * handle it returns must be released with DestroyIcon.
 */
using System;
using System.Runtime.InteropServices;

namespace PriraTor.Connectors.Sftp.Common;

[StructLayout(LayoutKind.Sequential)]
public struct SHFILEINFO
{
    public IntPtr hIcon;
    public int iIcon;
    public uint dwAttributes;
    /// <summary>
    /// Inline fixed-size character buffers of 260 and 80, matching the native struct so marshalling
    /// lays them out correctly.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string szDisplayName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
    public string szTypeName;
};

internal class Win32
{
    internal const uint FILE_ATTRIBUTE_NORMAL = 0x80;
    [DllImport("user32.dll", SetLastError = true)]
    internal static extern bool DestroyIcon(IntPtr hIcon);

    [DllImport("shell32.dll", SetLastError = true)]
    internal static extern IntPtr SHGetFileInfo(
        string pszPath,
        uint dwFileAttributes,
        ref SHFILEINFO psfi,
        uint cbFileInfo,
        uint uFlags);
};
