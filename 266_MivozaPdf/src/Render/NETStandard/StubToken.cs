/*
 * Holds process-wide platform flags computed once in the static constructor and exposes them
 * through read-only properties.
 */
using System;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal static class StubToken
    {
        static readonly bool isUnix;
        static readonly bool isWindows;
        static readonly bool isMac;
        static readonly bool isLinux;
        static readonly bool isArm;
        static readonly bool is64Bit;

        static StubToken()
        {
            // IntPtr is 8 bytes in a 64-bit process and 4 in a 32-bit one; the other flags are not
            // assigned here and keep their default false.
            is64Bit = IntPtr.Size == 8;
        }

        internal static bool IsUnix
        {
            get { return isUnix; }
        }

        internal static bool IsWindows
        {
            get { return isWindows; }
        }

        internal static bool IsMac
        {
            get { return isMac; }
        }

        internal static bool IsLinux
        {
            get { return isLinux; }
        }

        internal static bool IsArm
        {
            get { return isArm; }
        }

        internal static bool Is64Bit
        {
            get { return is64Bit; }
        }
    }
}
