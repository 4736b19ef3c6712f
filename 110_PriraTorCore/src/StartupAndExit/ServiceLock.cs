/*
 * Manages a lock file in the common data folder that marks a running service. TryLock takes the
 * lock through LockFile and records the application name. Unlock or Dispose releases it. TestLock
 * instead only checks whether the file can be created for writing right now.
 */
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.StartupAndExit;

public sealed class ServiceLock : IDisposable
{
    private readonly ILogger _logger;
    private readonly ICommonDataFolderAccessor _commonDataFolderAccessor;
    private readonly string _lockFileName;
    private readonly LockFile _lockFile = new();
    private bool _isDisposed;

    public ServiceLock(ILogger logger, ICommonDataFolderAccessor common_data_folder_accessor, 
        string lock_file_name)
    {
        _logger = logger;
        _commonDataFolderAccessor = common_data_folder_accessor;
        _lockFileName = lock_file_name;
    }

    /// <summary>
    /// Recomputed on each access from the folder the accessor reports at that moment.
    /// </summary>
    private string LockFilePath => Path.Combine(_commonDataFolderAccessor.CommonDataFolder,
        _lockFileName);

    public bool TestLock()
    {
        try
        {
            // FileMode.Create creates or truncates the file, and the open fails if another handle
            // on it prevents write access. The stream is closed at once, so no lock is kept.
            using var ms = new FileStream(LockFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            return true;
        }
        catch
        {
            // ignored
        }

        return false;
    }

    public bool TryLock()
    {
        return _lockFile.Lock(LockFilePath, Common.ApplicationInstance.ApplicationInfo.ApplicationName, _logger);
    }

    public void Unlock()
    {
        _lockFile.ReleaseLock();
    }

    /// <summary>
    /// Releases the lock only on the first call; later calls do nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _lockFile.ReleaseLock();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
