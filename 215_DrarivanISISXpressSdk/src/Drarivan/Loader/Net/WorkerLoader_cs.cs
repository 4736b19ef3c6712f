/*
 * Loads the native worker library once per process and passes its handle to WorkerCleanUp.
 * Initialization checks the processor architecture, chooses a path for the library, then calls
 * LoadLibrary, retrying while another process holds the file. A reference count, kept under a lock
 * on the type, makes only the first caller load the library. WorkerLoaderTerminate only lowers the
 * count, so the library stays loaded until the process exits.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using Drarivan.ISISXpressSdk;

namespace Drarivan.Loader.Net
{
    class WorkerLoader
    {
		internal const string WORKER_DLL_NAME = "Drarivan.ISISXpress7.Common.7.3.2.54.dll";
		const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
		const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;

		/// <summary>
		/// This struct is passed by reference to GetNativeSystemInfo, so its field order and sizes
		/// must match the native structure. The unnamed reserved field keeps the later fields at
		/// their native offsets.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SYSTEM_INFO
		{
			public UInt16 processorArchitecture;
			UInt16 reserved;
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
		[DllImport("kernel32.dll")]
		internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);
		internal static bool CheckSupportedPlatform()
		{
			return CheckSupportedPlatform(true);
		}
		/// <summary>
		/// Only the Intel x86 and AMD64 native architectures pass. Any other architecture throws
		/// PlatformNotSupportedException, or returns false when bThrowException is false.
		/// </summary>
		internal static bool CheckSupportedPlatform(bool bThrowException)
		{
			if ((Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor == 0))
				return true;
			WorkerLoader.SYSTEM_INFO sysInfo = new WorkerLoader.SYSTEM_INFO();
			GetNativeSystemInfo(ref sysInfo);
			if (sysInfo.processorArchitecture == PROCESSOR_ARCHITECTURE_INTEL)
				return true;
			else if (sysInfo.processorArchitecture == PROCESSOR_ARCHITECTURE_AMD64)
				return true;
			else if (bThrowException == true)
			{
				throw new PlatformNotSupportedException("The " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name
					+ " component does not support this environment." + sysInfo.processorArchitecture.ToString());
			}
			return false;
		}
		static IntPtr m_hWorkerLib = IntPtr.Zero;
		static bool m_bInitialized = false;
		static string m_strWorkerLibNameAndPath;
		static int m_iRefCount = 0;

		[DllImport("kernel32.dll")]
		static extern IntPtr LoadLibrary(string strDllName);

		internal bool WorkerLoaderInitialize()
		{
			lock (typeof(WorkerLoader))
			{
				// Make sure supported op. sys.
				CheckSupportedPlatform();
				// Only the caller that moves the count from 0 to 1 loads the library.
				// m_bInitialized also prevents a reload when the count later drops to 0 and rises
				// again.
				if (++m_iRefCount == 1)
				{
					if (m_bInitialized == false)
					{
						try
						{
							LoadWorkerDllFromAssemblyResource();
							WorkerCleanUp.Initialize(this.GetExtractionNameAndPath(), m_hWorkerLib);
						}
						catch
						{
							// A failed load gives its reference back, so a later caller retries it.
							--m_iRefCount;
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
			// Nothing is unloaded here. Freeing is left to the process exit handler registered by
			// WorkerCleanUp.
			Interlocked.Decrement(ref m_iRefCount);
			return false;
		}

		internal string GetExtractionNameAndPath()
		{
			return m_strWorkerLibNameAndPath;
		}

		void LoadWorkerDllFromAssemblyResource()
		{
			m_strWorkerLibNameAndPath = DetermineWorkerPath();

			// To detect a race condition
			FileStream fstream = null;
			// Allows up to 100 tries with a 100 ms pause after each locked open, which is about
			// ten seconds of waiting at most.
			int attempts = 100;
			int sleepTime = 100;
			for (int i = 0; i < attempts; i++)
			{
				// A bare file name is left to LoadLibrary's DLL search order.
				if (!Path.IsPathRooted(m_strWorkerLibNameAndPath))
				{
					// A bare name is tried only once. The loop exits even if this load failed, and
					// the check after the loop then throws.
					m_hWorkerLib = WorkerLoader.LoadLibrary(m_strWorkerLibNameAndPath);
					break;
				}

				try
				{
					// Opening with FileShare.Read throws IOException while another process holds
					// the file without read sharing, and that is taken as the sign to wait. The
					// stream stays open across the LoadLibrary call.
					fstream = File.Open(m_strWorkerLibNameAndPath, FileMode.Open, FileAccess.Read, FileShare.Read);
				}
				// If another app has been loaded and has it opened this will
				// be thrown.
				catch (System.IO.IOException)
				{
					Thread.Sleep(sleepTime);
					continue;
				}

				FileInfo info = new FileInfo(m_strWorkerLibNameAndPath);
				m_hWorkerLib = WorkerLoader.LoadLibrary(m_strWorkerLibNameAndPath);

                if (fstream != null)
				    fstream.Close();

				// A zero handle with no IOException still goes round the loop again.
				if (m_hWorkerLib != IntPtr.Zero)
					break;
			}

			if (m_hWorkerLib == IntPtr.Zero)
			{
				throw new WorkerLoaderException("Failed to load worker dll: " + m_strWorkerLibNameAndPath);
			}
		}
        
        /// <summary>
        /// Searches beside this assembly first, then under runtimes/&lt;rid&gt;/native, then in the
        /// Windows system folder. If none of these exists, the bare name is returned for
        /// LoadLibrary to search. A 32-bit process on a 64-bit OS looks in SysWOW64, and every
        /// other case uses System32.
        /// </summary>
        string DetermineWorkerPath()
        {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string assemblyDir = Path.GetDirectoryName(executingAssembly.Location);
            string rid = Environment.Is64BitProcess ? "win-x64" : "win-x86";

            // Native hosting
            string nativeHostingPath = Path.Combine(assemblyDir, WORKER_DLL_NAME);
            if (Path.Exists(nativeHostingPath))
                return nativeHostingPath;

            // Bundled DLL
            string iisRuntimePath = Path.Combine(assemblyDir, "runtimes", rid, "native", WORKER_DLL_NAME);
            if (Path.Exists(iisRuntimePath))
                return iisRuntimePath;

            // Fallback to OS
            string systemFolder = (Environment.Is64BitProcess || !Environment.Is64BitOperatingSystem) ? "System32" : "SysWOW64";
            string fallbackPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), systemFolder, WORKER_DLL_NAME);
            if (!Path.Exists(fallbackPath))
                return WORKER_DLL_NAME;

            return fallbackPath;
        }
    }

    [Serializable()]
    class WorkerLoaderException : System.Exception, System.Runtime.Serialization.ISerializable
    {
        public WorkerLoaderException() : base() { }
        public WorkerLoaderException(string message) : base(message) { }
        public WorkerLoaderException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
