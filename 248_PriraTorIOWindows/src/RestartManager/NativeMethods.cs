/*
 * P/Invoke declarations for the Windows Restart Manager, which reports the processes that hold
 * given files open. A caller starts a session, registers the file paths, then calls RmGetList,
 * usually twice because a too-small array returns ERROR_MORE_DATA with the needed count. The
 * session is ended afterwards. The structs mirror the native layouts, so field order, types and
 * string lengths must not change.
 */
using System.Runtime.InteropServices;

namespace PriraTor.IO.Windows.RestartManager;

/// <summary>
/// Restart Manager (rstrtmgr.dll) declarations used by LockingProcessFinder. Windows only.
/// </summary>
public enum RmResult
{
    ERROR_SUCCESS = 0,
    /// <summary>
    /// Returned by RmGetList when the array is smaller than pnProcInfoNeeded; other native codes
    /// still come back as unnamed values of this enum.
    /// </summary>
    ERROR_MORE_DATA = 234,
}

public enum RM_APP_TYPE
{
    RmUnknownApp = 0,
    RmMainWindow = 1,
    RmOtherWindow = 2,
    RmService = 3,
    RmExplorer = 4,
    RmConsole = 5,
    RmCritical = 1000,
}

/// <summary>
/// Bit flags that can combine: 0x5, for example, means both PermissionDenied and CriticalProcess.
/// </summary>
[Flags]
public enum RM_REBOOT_REASON
{
    RmRebootReasonNone = 0x0,
    RmRebootReasonPermissionDenied = 0x1,
    RmRebootReasonSessionMismatch = 0x2,
    RmRebootReasonCriticalProcess = 0x4,
    RmRebootReasonCriticalService = 0x8,
    RmRebootReasonDetectedSelf = 0x10,
}

[StructLayout(LayoutKind.Sequential)]
public struct RM_UNIQUE_PROCESS
{
    public int dwProcessId;
    /// <summary>
    /// The start time together with the id identifies a process even after its id is reused.
    /// </summary>
    public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct RM_PROCESS_INFO
{
    private const int CCH_RM_MAX_APP_NAME = 255;
    private const int CCH_RM_MAX_SVC_NAME = 63;

    public RM_UNIQUE_PROCESS Process;
    /// <summary>
    /// Inline fixed buffers of 256 and 64 UTF-16 characters, each length counting the terminating
    /// null.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_APP_NAME + 1)]
    public string strAppName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_SVC_NAME + 1)]
    public string strServiceShortName;
    public RM_APP_TYPE ApplicationType;
    public uint AppStatus;
    public uint TSSessionId;
    /// <summary>
    /// Marshalled as a 4-byte Win32 BOOL so the managed layout matches the native struct size.
    /// </summary>
    [MarshalAs(UnmanagedType.Bool)]
    public bool bRestartable;
}

internal static class NativeMethods
{
    [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
    public static extern RmResult RmStartSession(out int pSessionHandle, int dwSessionFlags, string strSessionKey);

    [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
    public static extern RmResult RmRegisterResources(int dwSessionHandle, uint nFiles, string[] rgsFilenames,
                                                      uint nApplications, RM_UNIQUE_PROCESS[]? rgApplications,
                                                      uint nServices, string[]? rgsServiceNames);

    /// <summary>
    /// pnProcInfo goes in as the array length and comes back as the number of entries filled.
    /// </summary>
    [DllImport("rstrtmgr.dll")]
    public static extern RmResult RmGetList(int dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo,
                                            [In, Out] RM_PROCESS_INFO[] rgAffectedApps, out RM_REBOOT_REASON lpdwRebootReasons);

    [DllImport("rstrtmgr.dll")]
    public static extern RmResult RmEndSession(int pSessionHandle);
}
