/*
 * Mirrors a native structure field for field, in declared order, with the character width chosen
 * by platform.
 */
using System.Runtime.InteropServices;

namespace PriraTor.Connectors.Sftp.Common;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
internal struct SHFILEINFO
{
    public IntPtr hIcon;
    public int iIcon;
    public uint dwAttributes;

    /// <summary>
    /// The strings are marshalled as fixed inline buffers of 260 and 80 characters.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string szDisplayName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
    public string szTypeName;
};
