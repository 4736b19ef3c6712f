/*
 * Frees the native worker library at process exit. Initialize stores the module handle and hooks
 * ProcessExit, and ProcessExitHandler releases that handle only if it is non-zero and the worker
 * agrees through WorkerCanDestroy. WorkerLoaded reports whether a handle is held.
 */
using System;
using System.Runtime.InteropServices;

namespace Drarivan.Loader.Net
{
    class WorkerCleanUp
    {
        [DllImport("Drarivan.NotateXpress13.Common.13.7.0.26.dll")]
        internal static extern bool WorkerCanDestroy();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        public static bool WorkerLoaded()
        {
            return (!IntPtr.Equals(hWorkerLib, IntPtr.Zero));
        }

        public static void ProcessExitHandler(object sender, EventArgs e)
        {
            // Zeroing the handle after FreeLibrary turns any later call into a no-op, so the
            // module is never freed twice.
            if (!IntPtr.Equals(hWorkerLib, IntPtr.Zero) && WorkerCanDestroy())
            {
                FreeLibrary(hWorkerLib);
                hWorkerLib = IntPtr.Zero;
            }
        }

        private static EventHandler eventH = new EventHandler(ProcessExitHandler);
        public static IntPtr hWorkerLib = IntPtr.Zero;

        public static void Initialize(String FilePath, IntPtr WorkerLib)
        {
            hWorkerLib = WorkerLib;

            // Always hook the process exit to our exit handler to do some DLL Clean Up
            try
            {
                AppDomain.CurrentDomain.ProcessExit += ProcessExitHandler;
            }//try
            catch
            {
            }//catch

        }//void Initialize


    }
}
