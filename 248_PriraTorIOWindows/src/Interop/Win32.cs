using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace PriraTor.IO.Windows.Interop;

/// <summary>
/// Windows API declarations used by FileSystemIcon (shell icon of a file type) and StreamHelper
/// (delete-on-close of an open file). They work on Windows only.
/// </summary>
public static class Win32
{
    public const uint FILE_ATTRIBUTE_NORMAL = 0x80;

    [Flags]
    public enum SHGetFileInfoFlags : uint
    {
        SHGFI_LARGEICON = 0x0,
        SHGFI_SMALLICON = 0x1,
        SHGFI_USEFILEATTRIBUTES = 0x10,
        SHGFI_ICON = 0x100,
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

    [DllImport("user32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool DestroyIcon(IntPtr hIcon);

    public enum FileInformationClass
    {
        FileDispositionInfo = 4,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FILE_DISPOSITION_INFO
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool DeleteFile;
    }

    /// <summary>
    /// The information block handed to SetFileInformationByHandle; only the disposition part is
    /// used.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FileInformation
    {
        public FILE_DISPOSITION_INFO FILE_DISPOSITION_INFO;
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool SetFileInformationByHandle(SafeFileHandle hFile, FileInformationClass FileInformationClass, ref FileInformation lpFileInformation, int dwBufferSize);
}
