/*
 * Declares odbc32.dll imports to allocate an ODBC environment handle and list data sources with
 * their drivers.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace PriraTor.Data.Windows.Odbc;

internal static class NativeMethods
{
    [DllImport("odbc32.dll")]
    internal static extern int SQLAllocEnv(out IntPtr EnvHandle);

    /// <summary>
    /// Callers pass each buffer's capacity as its length and loop while this returns 0.
    /// </summary>
    [DllImport("odbc32.dll")]
    internal static extern int SQLDataSources(IntPtr EnvHandle, int Direction, StringBuilder ServerName, int ServerNameBufferLenIn, out int ServerNameBufferLenOut, StringBuilder Driver, int DriverBufferLenIn, out int DriverBufferLenOut);
}
