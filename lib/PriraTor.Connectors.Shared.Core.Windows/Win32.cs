// Missing from the shipped parts: the Windows calls that 241's Shared/Core/IO/Windows classes make
// (PriraTor.Connectors.Shared.Core.IO.Windows.Interop.Win32, which no part holds), written from their callers.
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace PriraTor.Connectors.Shared.Core.IO.Windows.Interop;

internal static class Win32
{
    /// <summary>
    /// FILE_ATTRIBUTE_NORMAL is the attribute value passed to SHGetFileInfo together with
    /// UseFileAttributes, so the path is described by these attributes rather than read from disk.
    /// </summary>
    internal const uint FILE_ATTRIBUTE_NORMAL = 0x80;

    /// <summary>
    /// The flags combine with bitwise or. LargeIcon is zero, so it is what applies whenever
    /// SmallIcon is not set.
    /// </summary>
    [Flags]
    internal enum SHGetFileInfoFlags : uint
    {
        LargeIcon = 0x000000000,
        SmallIcon = 0x000000001,
        /// <summary>
        /// UseFileAttributes makes SHGetFileInfo work from the path's name and the given
        /// attributes, so the file need not exist.
        /// </summary>
        UseFileAttributes = 0x000000010,
        Icon = 0x000000100,
    }

    /// <summary>
    /// CharSet.Auto matches the Auto import of SHGetFileInfo. The fixed string sizes 260 and 80
    /// must stay as they are so the structure size passed as cbFileInfo agrees with the native
    /// layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    /// <summary>
    /// When Icon is requested, the hIcon returned in SHFILEINFO is a new icon handle that must be
    /// released with DestroyIcon.
    /// </summary>
    [DllImport("shell32.dll", CharSet = CharSet.Auto)]
    internal static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

    [DllImport("user32.dll", SetLastError = true)]
    internal static extern bool DestroyIcon(IntPtr hIcon);

    internal enum FileInformationClass
    {
        FileDispositionInfo = 4,
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct FILE_DISPOSITION_INFO
    {
        /// <summary>
        /// U1 marshals the bool as a single byte, matching the native one-byte field. The default
        /// four-byte bool marshalling would give the struct the wrong size.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool DeleteFile;
    }

    /// <summary>
    /// The information passed to SetFileInformationByHandle; only its disposition part is used.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct FileInformation
    {
        /// <summary>
        /// The wrapper has one field, so its layout and size equal FILE_DISPOSITION_INFO, which is
        /// the size dwBufferSize has to give.
        /// </summary>
        public FILE_DISPOSITION_INFO FILE_DISPOSITION_INFO;
    }

    /// <summary>
    /// With SetLastError, a false return can be explained through Marshal.GetLastWin32Error.
    /// Passing DeleteFile true under FileDispositionInfo marks the open file for deletion once its
    /// handles are closed.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    internal static extern bool SetFileInformationByHandle(SafeFileHandle hFile, FileInformationClass FileInformationClass, ref FileInformation FileInformation, int dwBufferSize);
}
