/*
 * Locates and loads the native worker library once per process and hands its handle to
 * WorkerCleanUp, which frees it at process exit. WorkerLoaderInitialize first checks the processor
 * architecture. Then, under a lock and a reference count, the first successful call has
 * DetermineWorkerPath choose a location and LoadWorkerDllFromAssemblyResource load it with
 * retries. Every instance shares the static fields. Failures surface as
 * PlatformNotSupportedException or WorkerLoaderException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;

namespace Drarivan.Loader.Net
{
    [Serializable]
    internal class WorkerLoaderException : Exception
    {
        public WorkerLoaderException()
        {
        }

        public WorkerLoaderException(string message)
            : base(message)
        {
        }

        public WorkerLoaderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
    
    class WorkerLoader
    {
       #region Member Variables

        /// <summary>
        /// The module handle shared by every instance stays zero until LoadLibrary succeeds, and
        /// the same value is passed to WorkerCleanUp.
        /// </summary>
        private static IntPtr m_hWorkerLib = IntPtr.Zero;
        private static bool m_bInitialized = false;
        /// <summary>
        /// Counts outstanding initializations. WorkerLoaderTerminate lowers it, but the module
        /// itself is released by WorkerCleanUp at process exit.
        /// </summary>
        private static int m_iRefCount = 0;
        private static string m_strWorkerLibNameAndPath = null;

	    #endregion

        #region   Unsafe code
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr LoadLibrary(string strDllName);

        [DllImport("kernel32.dll")]
        internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);
        #endregion

        #region Member Methods

        // Assembly trys to locate Win32 Unmanaged Worker Dll to call
        // Loaded only once
        internal static bool CheckSupportedPlatform()
        {
            return CheckSupportedPlatform(true);
        }

        /// <summary>
        /// Windows 5.0 passes without querying the CPU, and so do architecture codes 0 and 9. Any
        /// other code throws PlatformNotSupportedException naming the code, or returns false when
        /// bThrowException is false.
        /// </summary>
        internal static bool CheckSupportedPlatform(bool bThrowException)
        {
            if (Environment.OSVersion.Version.Major == 5 &&
                Environment.OSVersion.Version.Minor == 0)
            {
                return true; // XP OS Version is actually 5.1, not 5.0
            }

            SYSTEM_INFO sysInfo = new SYSTEM_INFO();
            // GetNativeSystemInfo reports the machine's architecture even to a 32-bit process
            // running under WOW64.
            GetNativeSystemInfo(ref sysInfo);

            switch(sysInfo.processorArchitecture)
            {
                case 0:
                    return true; // 32 bit Intel
                case 9:
                    return true;    //64 bit Wintel
            }

            if (bThrowException)
            {
                throw new PlatformNotSupportedException("The " + Assembly.GetExecutingAssembly().GetName().Name
                                                        + " component does not support this environment." + 
                                                        sysInfo.processorArchitecture.ToString());
            }
            return false;
        }

        internal Boolean WorkerLoaderInitialize()
        {
            // The count is raised only inside the lock, so two threads cannot both see 1 and load
            // the library twice.
            lock (typeof(WorkerLoader))
            {
                //first lets make sure we meet the requirements for this platform
                CheckSupportedPlatform();

                // Check if already Initialized. Increment reference count
                if (Interlocked.Increment(ref m_iRefCount) == 1)
                {
                    // If the first load threw, m_bInitialized stays false and the count is
                    // lowered again, so a later caller retries the load.
                    if (!m_bInitialized)
                    {
                        try
                        {
                            LoadWorkerDllFromAssemblyResource();

                            WorkerCleanUp.Initialize(GetExtractionNameAndPath(), m_hWorkerLib);
                        }
                        catch
                        {
                            Interlocked.Decrement(ref m_iRefCount);
                            throw;
                        }

                        m_bInitialized = true;
                    }
                }
            }
            return (m_bInitialized);
        }

        /// <summary>
        /// This only lowers the count, and it returns false whatever the count is.
        /// </summary>
        internal Boolean WorkerLoaderTerminate()
        {
            // decrement reference count
            Interlocked.Decrement(ref m_iRefCount);

            return false;
        }

        internal String GetExtractionNameAndPath()
        {
            return m_strWorkerLibNameAndPath;
        }

        // Load the worker Dll from the determined path
        private void LoadWorkerDllFromAssemblyResource()
        {
            // The path may be a bare file name, in which case LoadLibrary resolves it through the
            // standard DLL search order.
            m_strWorkerLibNameAndPath = DetermineWorkerPath();

            FileStream fStream = null;

            // retry 100 times..
            int retryCount = 100;
            // There are up to 100 attempts. Each IOException on open sleeps retryCount (100)
            // milliseconds, so a file that stays locked is waited on for about 10 seconds before
            // the exception below.
            for (int i = 0; i < 100; i++)
            {
                // A bare file name gets one LoadLibrary call through the system search order, with
                // no retry.
                if (!System.IO.Path.IsPathRooted(m_strWorkerLibNameAndPath))
                {
                    m_hWorkerLib = LoadLibrary(m_strWorkerLibNameAndPath);
                    break;
                }

                try
                {
                    // The read handle stays open across LoadLibrary and is closed afterwards. If
                    // the open fails, that attempt skips loading entirely.
                    fStream = File.Open(m_strWorkerLibNameAndPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (System.IO.IOException)
                {
                    Thread.Sleep(retryCount);
                    continue;
                }
                
                FileInfo fi = new FileInfo(m_strWorkerLibNameAndPath);
                m_hWorkerLib = LoadLibrary(m_strWorkerLibNameAndPath);

                if (fStream != null)
                {
                    fStream.Close();
                }

                // If LoadLibrary returns zero for a readable file, the loop moves on to the next
                // attempt.
                if (m_hWorkerLib != IntPtr.Zero)
                {
                    return;
                }
            }

            // This is reached when every attempt failed or the bare-name load returned zero.
            if (m_hWorkerLib == IntPtr.Zero)
            {
                throw new WorkerLoaderException("Failed to load worker dll: " + m_strWorkerLibNameAndPath);
            }
        }

        // Determine the path to either the executing directory, its runtimes subfolder or the System32 or SysWOW64 Folder
        private string DetermineWorkerPath()
        {
            Assembly thisexe = System.Reflection.Assembly.GetExecutingAssembly();

            // check the executing directory
            string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // The runtimes subfolder is chosen by process bitness, not by OS bitness.
            string NetArch = Environment.Is64BitProcess ? "win-x64" : "win-x86";

            string Dll = System.IO.Path.Combine(path, $"Drarivan.NotateXpress13.Common.13.7.0.26.dll");
            
            if (System.IO.Path.Exists(Dll))
            {
                return Dll;
            }

            // check the runtime subfolder
            string runtimesPath = System.IO.Path.Combine(path, "runtimes", NetArch, "native", $"Drarivan.NotateXpress13.Common.13.7.0.26.dll");
            if (System.IO.Path.Exists(runtimesPath))
            {
                return runtimesPath;
            }

            // check the windows system folders
            string SysFolder = Environment.Is64BitProcess || !Environment.Is64BitOperatingSystem ? "System32" : "SysWOW64";
            // A 64-bit process, or any process on 32-bit Windows, uses System32. Only a 32-bit
            // process on 64-bit Windows uses SysWOW64.
            string loadPath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Windows),
                                                      SysFolder, $"Drarivan.NotateXpress13.Common.13.7.0.26.dll");
            if (!System.IO.Path.Exists(loadPath))
            {
                // When no candidate exists, the bare name is returned. It is not rooted, so the
                // loader hands it straight to LoadLibrary.
                return $"Drarivan.NotateXpress13.Common.13.7.0.26.dll"; //allow the system to find the file
            }
            return System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Windows), SysFolder, $"Drarivan.NotateXpress13.Common.13.7.0.26.dll");
        }

        /// <summary>
        /// The sequential layout mirrors the native SYSTEM_INFO so GetNativeSystemInfo can fill it
        /// by ref. The reserved field keeps the later fields at their native offsets, so the field
        /// order must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEM_INFO
        {
            public UInt16 processorArchitecture;
            ushort reserved;
            public UInt32 pageSize;
            public IntPtr minimumApplicationAddress;
            public IntPtr maximumApplicationAddress;
            public IntPtr activeProcessorMask;
            public UInt32 numberOfProcessors;
            public UInt32 processorType;
            public UInt32 allocationGranularity;
            public UInt16 processorLevel;
            public UInt16 processorRevision;
        }
        #endregion

    }
}
