/*
 * Holds Windows service control manager interop definitions: service type and no-change constants,
 * the status and description layouts used for marshalling, and enums for access rights, start
 * types, error control and service state.
 */
using System;
using System.Runtime.InteropServices;

namespace PriraTor.Core.Interop;

internal static class NativeMethods
{
    internal const int SERVICE_WIN32_OWN_PROCESS = 0x00000010;
    /// <summary>
    /// Declared uint so that all 32 bits can be set; as a signed int the same bits would read as
    /// -1.
    /// </summary>
    internal const uint SERVICE_NO_CHANGE = 0xffffffff;
    internal const Int32 SERVICE_CONFIG_DESCRIPTION = 0x00000001;

    /// <summary>
    /// A class with sequential layout: seven 4-byte fields, 28 bytes, in Win32 SERVICE_STATUS
    /// order; being a reference type, it is marshalled by pointer when passed to native calls.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class SERVICE_STATUS
    {
        public int dwServiceType;
        /// <summary>
        /// Typed as ServiceState, an int-backed enum, so the field stays four bytes but reads as
        /// named states.
        /// </summary>
        public ServiceState dwCurrentState;
        public int dwControlsAccepted;
        public int dwWin32ExitCode;
        public int dwServiceSpecificExitCode;
        public int dwCheckPoint;
        public int dwWaitHint;
    }

    [System.Flags]
    internal enum ServiceManagerRights
    {
        Connect = 0x0001,
        CreateService = 0x0002,
        EnumerateService = 0x0004,
        Lock = 0x0008,
        QueryLockStatus = 0x0010,
        ModifyBootConfig = 0x0020,
        StandardRightsRequired = 0xF0000,
        /// <summary>
        /// Combines 0xF0000 with the six rights 0x01 to 0x20, which gives 0xF003F.
        /// </summary>
        AllAccess = StandardRightsRequired | Connect | CreateService | EnumerateService | Lock | QueryLockStatus | ModifyBootConfig
    }

    [System.Flags]
    internal enum ServiceRights
    {
        QueryConfig = 0x0001,
        ChangeConfig = 0x0002,
        QueryStatus = 0x0004,
        EnumerateDependants = 0x0008,
        Start = 0x0010,
        Stop = 0x0020,
        PauseContinue = 0x0040,
        Interrogate = 0x0080,
        UserDefinedControl = 0x0100,
        Delete = 0x00010000,
        StandardRightsRequired = 0xF0000,
        /// <summary>
        /// 0xF0000 plus the rights 0x001 to 0x100 gives 0xF01FF; Delete is not listed, but 0x10000
        /// lies within 0xF0000, so it is included.
        /// </summary>
        AllAccess = StandardRightsRequired | QueryConfig | ChangeConfig | QueryStatus | EnumerateDependants | Start | Stop | PauseContinue | Interrogate | UserDefinedControl
    }

    /// <summary>
    /// Values 0 to 4 match the Win32 service start-type codes.
    /// </summary>
    internal enum ServiceBootFlag
    {
        Start = 0x00000000,
        SystemStart = 0x00000001,
        AutoStart = 0x00000002,
        DemandStart = 0x00000003,
        Disabled = 0x00000004
    }

    internal enum ServiceError
    {
        Ignore = 0x00000000,
        Normal = 0x00000001,
        Severe = 0x00000002,
        Critical = 0x00000003
    }

    /// <summary>
    /// Values 1 to 4 follow the Win32 current-state codes for stopped, start pending, stop pending
    /// and running; Unknown and NotFound fall outside that set.
    /// </summary>
    internal enum ServiceState
    {
        Unknown = -1,
        NotFound = 0,
        Stop = 1,
        Run = 4,
        Stopping = 3,
        Starting = 2,
    }

    /// <summary>
    /// CharSet.Unicode marshals lpDescription as a pointer to a UTF-16 string, which the
    /// wide-character Win32 functions expect.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SERVICE_DESCRIPTION
    {
        public String lpDescription;
    }
}
