using System;
using System.Runtime.InteropServices;
using System.Threading;


namespace Drarivan.Loader.Net
{
  /// <summary>
  /// Summary description for WorkerLoader.
  /// </summary>
  internal class WorkerLoader
  {
    [DllImport("kernel32.dll")]
    internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

    /// <summary>
    /// The layout must match the native SYSTEM_INFO field for field. The pointer-sized fields make
    /// its size differ between 32-bit and 64-bit processes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEM_INFO {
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
    /// Accepts only x86 and x64 machines. GetNativeSystemInfo is used because it reports the real
    /// machine architecture even in a 32-bit process on 64-bit Windows.
    /// </summary>
    internal static bool CheckSupportedPlatform(bool bThrowException)
    {
      // Windows version 5.0 is accepted without querying the architecture.
      if (System.Environment.OSVersion.Version.Major == 5 && System.Environment.OSVersion.Version.Minor == 0)
     	return true;

	  // is this a 64-bit environment and do we have a work dll for this environment?
	  var systemInfo = new SYSTEM_INFO();
	  GetNativeSystemInfo(ref systemInfo);

	  switch (systemInfo.processorArchitecture)
	  {
	  	case 0: //"x86")
			return true;
		case 9: //"amd64")
			return true;
	      default:
	            if (bThrowException)
	            {
	                throw new System.PlatformNotSupportedException("The " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + " component does not support this environment." + systemInfo.processorArchitecture.ToString());
	            }
	            else
	            {
	                return false;
	            }
      }
    }

    // handle to the Worker DLL
    private static nint m_hWorkerLib = IntPtr.Zero;
    // name minus extension of the worker dll
    private static string m_strWorkerLibNameAndPath;
    // used for determining if the previous dll has been extracted
    private static bool m_bInitialized = false;
    private static int m_iRefCount = 0;

    [DllImport("kernel32.dll")]
    private static extern nint LoadLibrary(string strDllName);

	/// <summary>
	/// The worker is loaded only on the first call; later calls just raise the reference count. The
	/// platform check runs first, so an unsupported platform throws before the count changes.
	/// </summary>
	internal bool WorkerLoaderInitialize()
	{
        lock (typeof(WorkerLoader))
	    {
            CheckSupportedPlatform();
            
			if( (++m_iRefCount == 1) && (m_bInitialized == false))
			{
                try
                {
                    LoadWorkerDllFromAssemblyResource(); // it loads the dll into memory.
                    WorkerCleanUp.Initialize(GetExtractionNameAndPath(), m_hWorkerLib);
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
		return m_bInitialized;
	}
	/// <summary>
	/// Only lowers the reference count and always returns false. The library is not unloaded here;
	/// WorkerCleanUp frees it at process exit.
	/// </summary>
	internal bool WorkerLoaderTerminate()
	{
        Interlocked.Decrement(ref m_iRefCount);
        return false;
	}

	internal string GetExtractionNameAndPath()
	{
		return m_strWorkerLibNameAndPath;
	}
	/// <summary>
	/// Loads the worker DLL for ImagXpress using LoadLibrary. This function
	///    determines the path of the worker dll and retries opening and
	///    loading it until it succeeds or the attempts run out.
	/// </summary>
	private void LoadWorkerDllFromAssemblyResource()
	{
        m_strWorkerLibNameAndPath = DetermineWorkerPath();

        // See if we can load the dll and if not retry
        // will attempt to load for approximately 10 seconds(to allow for NAS shared disk to be ready)
        System.IO.FileStream rwStr = null;
        // Only a failed open pauses for 100 ms; a failed LoadLibrary retries at once. A bare
        // file name is left to LoadLibrary's own search path.
        int iMilliSeconds = 100;
        for (int i = 0; i < 100; i ++ )
        {
            if (!System.IO.Path.IsPathRooted(m_strWorkerLibNameAndPath))
            {
                m_hWorkerLib = LoadLibrary(m_strWorkerLibNameAndPath);
                break;
            }

            try
            {
                // The file is held open with read-only sharing while LoadLibrary runs, so it
                // cannot be rewritten in between.
                rwStr = System.IO.File.Open(m_strWorkerLibNameAndPath,System.IO.FileMode.Open ,
                    System.IO.FileAccess.Read,
                    System.IO.FileShare.Read);
            }
            catch(System.IO.IOException)
            {
                Thread.Sleep(iMilliSeconds);
                continue;
            }

            System.IO.FileInfo worker = new System.IO.FileInfo(m_strWorkerLibNameAndPath);
            m_hWorkerLib = LoadLibrary(m_strWorkerLibNameAndPath);
            if(rwStr != null)
            {
				rwStr.Close();
            }
            if(m_hWorkerLib != System.IntPtr.Zero)
                break;
        }

        if(m_hWorkerLib == System.IntPtr.Zero)
        {
            throw new WorkerLoaderException("Failed to load worker dll: " + m_strWorkerLibNameAndPath);
        }
	}

	/// <summary>
	/// Search order: next to this assembly, then runtimes/&lt;rid&gt;/native, then the Windows
	/// system folder. The last resort is the bare file name, which LoadLibrary resolves through
	/// its own search path.
	/// </summary>
	private string DetermineWorkerPath()
	{
		var assembly = System.Reflection.Assembly.GetExecutingAssembly();

		//get the directory of the executing assembly
		var assemblyDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

		// Follows the process bitness, not the OS, since only a DLL of matching bitness can be
		// loaded.
		string pathToSearch = System.Environment.Is64BitProcess? "win-x64" : "win-x86";

		//check to see if the worker dll is in the executing directory first
		string runtimePath = System.IO.Path.Combine(assemblyDirectory, "Drarivan.ImagXpress13.Common.13.7.4.41.dll");
		if (System.IO.Path.Exists(runtimePath))
		{
			return runtimePath;
		}

		//check the runtimes
		string runtimePath2 = System.IO.Path.Combine(assemblyDirectory, "runtimes", pathToSearch, "native", "Drarivan.ImagXpress13.Common.13.7.4.41.dll");
		if (System.IO.Path.Exists(runtimePath2))
		{
			return runtimePath2;
		}

		// third check is to look in the systems windows (e.g. C:/Windows) folder
		string systemFolderLocation = System.Environment.Is64BitProcess || Environment.Is64BitOperatingSystem == false ? "System32" : "SysWOW64";
		string systemFolderPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows), systemFolderLocation, "Drarivan.ImagXpress13.Common.13.7.4.41.dll");
		if (System.IO.Path.Exists(systemFolderPath))
		{
			return systemFolderPath;
		}

		return "Drarivan.ImagXpress13.Common.13.7.4.41.dll";
	}
  }

    // This exception is thrown if the WorkerLoader fails to load the worker DLL.
    [Serializable]
    internal class WorkerLoaderException : Exception, System.Runtime.Serialization.ISerializable
    {
    public WorkerLoaderException() : base() {}
    public WorkerLoaderException(string message) : base(message) {}
    public WorkerLoaderException(string message, Exception innerException) : base(message, innerException) {}
  }
}
