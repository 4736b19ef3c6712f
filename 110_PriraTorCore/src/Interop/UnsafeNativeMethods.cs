// The Win32 service control functions (advapi32) that Core's service maintenance calls (ServiceManager, ServiceWrapper);
// written from those callers with the Win32 signatures. Windows-only: elsewhere the calls fail, and the maintenance
// code reports that failure.
using System.Runtime.InteropServices;

namespace PriraTor.Core.Interop;

/// <summary>
/// All entry points go through advapi32. SetLastError is set on every import, so after a failure
/// the caller can read the Win32 code with Marshal.GetLastWin32Error.
/// </summary>
internal static class UnsafeNativeMethods
{
    private const string ADVAPI32 = "advapi32.dll";

    /// <summary>
    /// The explicit W entry points with CharSet.Unicode bind the wide-character functions, and
    /// strings are marshalled as UTF-16. A null machine name and database name mean the local
    /// machine and its default database.
    /// </summary>
    [DllImport(ADVAPI32, EntryPoint = "OpenSCManagerW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern IntPtr OpenSCManager(string? machine_name, string? database_name, NativeMethods.ServiceManagerRights desired_access);

    [DllImport(ADVAPI32, EntryPoint = "OpenServiceW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern IntPtr OpenService(IntPtr service_manager_handle, string service_name, NativeMethods.ServiceRights desired_access);

    /// <summary>
    /// Returns a service handle, or IntPtr.Zero on failure. Each handle from OpenSCManager,
    /// OpenService or CreateService must later be passed to CloseServiceHandle.
    /// </summary>
    [DllImport(ADVAPI32, EntryPoint = "CreateServiceW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern IntPtr CreateService(IntPtr service_manager_handle, string service_name, string display_name,
        NativeMethods.ServiceRights desired_access, int service_type, NativeMethods.ServiceBootFlag start_type,
        NativeMethods.ServiceError error_control, string binary_path_name, string? load_order_group, IntPtr tag_id,
        string? dependencies, string? service_start_name, string? password);

    /// <summary>
    /// Returns a nonzero int on success; unlike the bool-marshalled imports, the caller compares it
    /// with zero.
    /// </summary>
    [DllImport(ADVAPI32, SetLastError = true)]
    internal static extern int DeleteService(IntPtr service_handle);

    /// <summary>
    /// Null strings leave the matching settings unchanged. The uint values use the Win32 no-change
    /// value to keep a setting as it is.
    /// </summary>
    [DllImport(ADVAPI32, EntryPoint = "ChangeServiceConfigW", CharSet = CharSet.Unicode, SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool ChangeServiceConfig(IntPtr service_handle, uint service_type, uint start_type, uint error_control,
        string? binary_path_name, string? load_order_group, IntPtr tag_id, string? dependencies, string? service_start_name,
        string? password, string? display_name);

    /// <summary>
    /// Since the structure is passed by ref, this import can only send a SERVICE_DESCRIPTION;
    /// info_level must be the description level to match.
    /// </summary>
    [DllImport(ADVAPI32, EntryPoint = "ChangeServiceConfig2W", CharSet = CharSet.Unicode, SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool ChangeServiceConfig2(IntPtr service_handle, int info_level, ref NativeMethods.SERVICE_DESCRIPTION info);

    /// <summary>
    /// Like DeleteService, this returns nonzero on success. The status structure is filled through
    /// the out parameter.
    /// </summary>
    [DllImport(ADVAPI32, SetLastError = true)]
    internal static extern int QueryServiceStatus(IntPtr service_handle, [Out] out NativeMethods.SERVICE_STATUS service_status);

    [DllImport(ADVAPI32, SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool CloseServiceHandle(IntPtr handle);
}
