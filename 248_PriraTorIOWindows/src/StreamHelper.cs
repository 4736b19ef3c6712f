using PriraTor.IO.Windows.Interop;
using Microsoft.Extensions.Logging;
using System.Runtime.InteropServices;

namespace PriraTor.IO.Windows;

public class StreamHelper
{
    private readonly ILogger _logger;

    public StreamHelper(ILogger logger)
    {
        _logger = logger;
    }

    public bool SetStreamToBeDeletedOnClose(FileStream file_stream)
    {
        // The handle's delete disposition is a Windows call (added for the build): elsewhere (the
        // server here) the callers' fallback, truncating and then deleting the file, removes it.
        if (!OperatingSystem.IsWindows())
        {
            return false;
        }

        // File deletion will occur when all handles to a file are closed.
        // Although we have so far prevented write / delete, there will be
        // an existing read handle to the source file.
        var info = new Win32.FileInformation();
        // Marking the handle for deletion removes the file when the last handle closes.
        info.FILE_DISPOSITION_INFO.DeleteFile = true; // mark for deletion

        bool ok = Win32.SetFileInformationByHandle(file_stream.SafeFileHandle,
                                                   Win32.FileInformationClass.FileDispositionInfo,
                                                   ref info,
                                                   Marshal.SizeOf(info.FILE_DISPOSITION_INFO));

        if (!ok)
        {
            // Read immediately after the call so no other call overwrites the last error.
            int code = Marshal.GetLastWin32Error();

            _logger.LogWarning(FormatWin32Error(code));
        }

        // False means the mark failed and a warning was logged; callers fall back to truncating
        // and then deleting explicitly.
        return ok;
    }

    private static string FormatWin32Error(int error_code)
    {
        var ex = new System.ComponentModel.Win32Exception(error_code);

        return $"Error {error_code}: {ex.Message}";
    }
}
