using System;
using System.Runtime.InteropServices;

namespace Drarivan.Loader.Net
{
    /// <summary> 
    /// Summary description for WorkerCleanUp.
    /// </summary>
    internal class WorkerCleanUp
    {
        // variable to hold the Worker.dll handle
        public static IntPtr hWorkerLib = IntPtr.Zero;

        /// <summary>
        /// Used at process exit to release the handle that WorkerLoader got from LoadLibrary.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("Drarivan.ImagXpress13.Common.13.7.4.41.dll")]
        internal static extern bool WorkerCanDestroy();

        public static bool WorkerLoaded()
        {
            return (hWorkerLib != IntPtr.Zero) ? true : false;
        }

        // The id of the Application Domain Event Handler
        private static EventHandler eventH = new EventHandler(ProcessExitHandler);

        public static void ProcessExitHandler(object sender, EventArgs e)
        {
            // if the DLL is still loaded, and ALL the natives are complete, then free the DLL.
            if (hWorkerLib != IntPtr.Zero && WorkerCanDestroy())
            {
                FreeLibrary(hWorkerLib);
                // Cleared so that a repeated exit callback, or WorkerLoaded(), sees the library as
                // gone.
                hWorkerLib = IntPtr.Zero;
            }
        }

        public static void Initialize(string FilePath, IntPtr WorkerLib)
        {
            // Each call adds one more ProcessExit handler. If registration fails, the error is
            // ignored and the library stays loaded until the process ends.
            hWorkerLib = WorkerLib;

            // Register our OnProcessExit event to be called on exit of the app domain.
            try 
            {
                AppDomain.CurrentDomain.ProcessExit += new EventHandler(ProcessExitHandler);
            }
            catch
            {
            }
        }
    }
}
