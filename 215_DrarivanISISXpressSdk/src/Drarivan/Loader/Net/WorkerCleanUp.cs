/*
 * Tracks the native worker library handle and frees it when the process exits. WorkerLoader
 * supplies the handle through Initialize, which also registers the exit handler. WorkerLoaded
 * reports whether a handle is held.
 */
using System.Runtime.InteropServices;
using System;

namespace Drarivan.Loader.Net
{
    class WorkerCleanUp
    {
        static public IntPtr hWorkerLib = IntPtr.Zero;
        private static EventHandler eventH = new EventHandler(ProcessExitHandler);

        [DllImport("kernel32.dll", SetLastError = true)]
		static extern bool FreeLibrary(IntPtr hModule);

        [DllImport(WorkerLoader.WORKER_DLL_NAME, CharSet = CharSet.Auto)]
        internal static extern bool WorkerCanDestroy();

		static public bool WorkerLoaded()
		{
			if (WorkerCleanUp.hWorkerLib == System.IntPtr.Zero)
				return false;
			else
				return true;
		}

        public static void
        ProcessExitHandler(object sender, EventArgs e)
        {
			// The library is freed only when the worker reports that it can be destroyed. Clearing
			// the handle afterwards makes any second call do nothing.
			if ((hWorkerLib != IntPtr.Zero) && (WorkerCleanUp.WorkerCanDestroy() == true))
			{
				FreeLibrary(hWorkerLib);
				hWorkerLib = IntPtr.Zero;
			}
        }
        public static void
        Initialize(string FilePath, IntPtr WorkerLib)
        {
            hWorkerLib = WorkerLib;
			try
			{
                AppDomain.CurrentDomain.ProcessExit += new EventHandler(ProcessExitHandler);
            }
			catch
			{}
        }
    }
}
