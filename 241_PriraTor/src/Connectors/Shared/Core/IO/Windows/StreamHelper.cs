using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Shared.Core.IO.Windows.Interop;

namespace PriraTor.Connectors.Shared.Core.IO.Windows;

/// <summary>
/// Stream helper class with Windows specific file stream options
/// </summary>
internal class StreamHelper
{
    private readonly ILogger _logger;

    public StreamHelper(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Deletes the file, when the last Handle to the file has been closed.
    /// The file will not be removed, when:
    /// - A new handle is given by Share.Delete
    /// - The user double clicks the file
    /// - The user suspends the system, when the file is loaded in the memory
    /// </summary>
    public bool SetStreamToBeDeletedOnClose(FileStream file_stream)
    {
        // Setting DeleteFile marks the file for removal once every handle to it is closed; it is
        // not deleted now.
        var file_info = new Win32.FileInformation();
        file_info.FILE_DISPOSITION_INFO.DeleteFile = true;

        // The size passed is that of the disposition part only, which is the structure this
        // information class expects.
        var result = Win32.SetFileInformationByHandle(file_stream.SafeFileHandle, Win32.FileInformationClass.FileDispositionInfo,
            ref file_info, Marshal.SizeOf(file_info.FILE_DISPOSITION_INFO));

        if (!result)
        {
            // Retrieves the last Windows error code from the error pool
            var error_code = Marshal.GetLastWin32Error();
           _logger.LogWarning(FormatWin32Error(error_code));
        }

        // Failure is only logged, so the caller must check the result to know the file will
        // remain.
        return result;
    }

    /// <summary>
    /// Outputs the Windows API error message with the error number as a formatted string
    /// </summary>
    /// <param name="error_code">The Windows API error code as returned by Marshal.GetLastWin32Error()</param>
    /// <returns>The formatted error message string combining the Windows API error number and description</returns>
    private static string FormatWin32Error(int error_code)
    {
        return $"Error {error_code}: {new Win32Exception(error_code).Message}";
    }
}
