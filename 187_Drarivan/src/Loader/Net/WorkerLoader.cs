/*
 * Finds the worker DLL, loads it with LoadLibrary and hands the handle to WorkerCleanUp so it can
 * be freed at process exit. WorkerLoaderInitialize checks the platform and then counts references
 * under a lock. Only the first reference runs DetermineWorkerPath and the load loop, which store
 * the path and handle in static fields that every instance shares. WorkerLoaderTerminate only
 * lowers the count, so the library stays loaded until process exit.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using static Drarivan.Loader.Net.WorkerLoader;

namespace Drarivan.Loader.Net
{
    internal class WorkerLoader
    {
        private static IntPtr m_hWorkerLib = IntPtr.Zero;
        private static bool m_bInitialized = false;
        private static int m_iRefCount = 0;
        private static string m_strWorkerLibNameAndPath;

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string strDllName);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// Mirrors the native SYSTEM_INFO layout field for field, so the order and sizes must not
        /// change.
        /// </summary>
        public struct SYSTEM_INFO
        {
            public ushort processorArchitecture;
            private ushort reserved;
            public uint pageSize;
            public IntPtr minimumApplicationAddress;
            public IntPtr maximumApplicationAddress;
            public IntPtr activeProcessorMask;
            public uint numberOfProcessors;
            public uint processorType;
            public uint allocationGranularity;
            public ushort processorLevel;
            public ushort processorRevision;
        }

        internal static bool CheckSupportedPlatform()
        {
            return CheckSupportedPlatform(true);
        }

        /// <summary>
        /// Windows version 5.0 is accepted without querying the processor; otherwise only
        /// architecture codes 0 and 9 pass, and any other code either throws
        /// PlatformNotSupportedException or returns false, as bThrowException selects.
        /// </summary>
        internal static bool CheckSupportedPlatform(bool bThrowException)
        {
            if (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 0)
                return true;

            SYSTEM_INFO pInfo = default;
            GetNativeSystemInfo(ref pInfo);

            return pInfo.processorArchitecture switch
            {
                0 => true,
                9 => true,
                _ => bThrowException ? throw new PlatformNotSupportedException("The " + Assembly.GetExecutingAssembly().GetName().Name + " component does not support this environment." + pInfo.processorArchitecture.ToString()) : false,
            };
        }

        internal bool WorkerLoaderInitialize()
        {
            lock (typeof(WorkerLoader))
            {
                CheckSupportedPlatform();
                // Only the call that raises the count from 0 to 1 loads; for example, a second
                // caller sees 2, skips the load and returns the flag set by the first.
                if ((m_iRefCount = m_iRefCount + 1) == 1)
                {
                    // After WorkerLoaderTerminate drops the count back to 0, the next caller
                    // reaches 1 again but finds the flag set, so nothing is loaded twice.
                    if ((!m_bInitialized))
                    {
                        try
                        {
                            LoadWorkerDllFromAssemblyResource();
                            WorkerCleanUp.Initialize(GetExtractionNameAndPath(), m_hWorkerLib);
                        }
                        catch
                        {
                            // A failed load gives its reference back, so a later caller retries it.
                            m_iRefCount = m_iRefCount - 1;
                            throw;
                        }
                        m_bInitialized = true;
                    }
                }
            }

            return m_bInitialized;
        }

        internal bool WorkerLoaderTerminate()
        {
            // The decrement is atomic without taking the lock; the library is not freed here, and
            // the method returns false whatever the count.
            Interlocked.Decrement(ref m_iRefCount);
            return false;
        }

        internal string GetExtractionNameAndPath()
        {
            return m_strWorkerLibNameAndPath;
        }

        private void LoadWorkerDllFromAssemblyResource()
        {
            m_strWorkerLibNameAndPath = DetermineWorkerPath();

            FileStream sCacopyWorkerDll = null;

            int iLockTryInterval = 100;
            int iMaxLockTry = 100;

            // Up to 100 attempts are made; an attempt whose File.Open throws IOException, such as
            // a sharing violation, sleeps 100 ms, so a locked file is waited on for roughly ten
            // seconds.
            for (int i = 0; i < iMaxLockTry; ++i)
            {
                // A bare file name from DetermineWorkerPath is left to LoadLibrary's normal DLL
                // search order.
                if (!Path.IsPathRooted(m_strWorkerLibNameAndPath))
                {
                    m_hWorkerLib = LoadLibrary(m_strWorkerLibNameAndPath);
                    break;
                }

                try
                {
                    // With FileShare.Read, other readers, LoadLibrary included, can open the file
                    // while writers are kept out until the stream is closed.
                    sCacopyWorkerDll = File.Open(m_strWorkerLibNameAndPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (IOException)
                {
                    Thread.Sleep(iLockTryInterval);
                    continue;
                }

                FileInfo fiLocalWorkerLibFileInfo = new(m_strWorkerLibNameAndPath);
                m_hWorkerLib = LoadLibrary(m_strWorkerLibNameAndPath);

                if (sCacopyWorkerDll is not null)
                {
                    sCacopyWorkerDll.Close();
                }

                // On a zero handle the stream is already closed and the loop retries at once,
                // without the sleep.
                if (m_hWorkerLib != IntPtr.Zero)
                {
                    // LOADED OK, DONE
                    break;
                }
            }

            if (m_hWorkerLib == IntPtr.Zero)
            {
                throw new WorkerLoaderException("Failed to load worker dll: " + m_strWorkerLibNameAndPath);
            }
        }

        /// <summary>
        /// Tries the assembly directory, then runtimes/&lt;runtime id&gt;/native, then the Windows
        /// system directory, returning the first path that exists; if none does, the bare DLL name
        /// is returned for LoadLibrary to search.
        /// </summary>
        private string DetermineWorkerPath()
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            string exeDirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string runtimeId = Environment.Is64BitProcess ? "win-x64" : "win-x86";

            string worker = Path.Combine(exeDirPath, Drarivan.Common.WorkerName.WorkerDll);

            if (Path.Exists(worker))
                return worker;

            string nativeWorker = Path.Combine(exeDirPath, "runtimes", runtimeId, "native", Drarivan.Common.WorkerName.WorkerDll);

            if (Path.Exists(nativeWorker))
                return nativeWorker;

            // A 32-bit process on 64-bit Windows gets SysWOW64, because Is64BitProcess is false
            // and Is64BitOperatingSystem is true; every other combination uses System32.
            string system32 = Environment.Is64BitProcess || !Environment.Is64BitOperatingSystem ? "System32" : "SysWOW64";
            string system32Worker = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), system32, Drarivan.Common.WorkerName.WorkerDll);

            if (Path.Exists(system32Worker))
                return system32Worker;

            return Drarivan.Common.WorkerName.WorkerDll;
        }
    }
}
