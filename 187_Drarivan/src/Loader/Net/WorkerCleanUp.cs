/*
 * Holds the native worker library handle and frees it when the process exits. WorkerLoader passes
 * the handle to Initialize, which also subscribes ProcessExitHandler to the ProcessExit event; the
 * handler releases the library only if the worker itself agrees through WorkerCanDestroy.
 */
using System;
using System.Runtime.InteropServices;

namespace Drarivan.Loader.Net
{
    //
    // This class is a best effort to dealloc the worker lib when the process exits.
    //
    internal class WorkerCleanUp
    {
        public static IntPtr hWorkerLib = IntPtr.Zero;

        private static EventHandler eventH = new(ProcessExitHandler);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport(Drarivan.Common.WorkerName.WorkerDll, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool WorkerCanDestroy();

        public static bool WorkerLoaded()
        {
            return !(hWorkerLib == IntPtr.Zero);
        }

        public static void ProcessExitHandler(object sender, EventArgs e)
        {
            // The handle check comes first, so WorkerCanDestroy is never called when nothing was
            // loaded or the library was already freed.
            if (hWorkerLib != IntPtr.Zero && WorkerCanDestroy())
            {
                FreeLibrary(hWorkerLib);
                // Resetting to zero makes a repeated call do nothing.
                hWorkerLib = IntPtr.Zero;
            }
        }

        public static void Initialize(string FilePath, IntPtr WorkerLib)
        {
            hWorkerLib = WorkerLib;
            try
            {
                AppDomain.CurrentDomain.ProcessExit += ProcessExitHandler;
            }
            catch
            {
            }
        }
    }
}
