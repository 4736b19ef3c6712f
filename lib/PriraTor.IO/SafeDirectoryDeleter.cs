// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Written for the
// build from Core's callers: the folder counterpart of SafeFileDeleter (deletes a folder tree without throwing),
// logged at information or at debug level.
using System;
using System.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.IO;

/// <summary>
/// Base class for a folder deleter that will not throw if the folder is missing or in use.
/// </summary>
public abstract class SafeDirectoryDeleter
{
    protected abstract void OnDeleting(string path);

    protected abstract void OnError(Exception ex, string path);

    protected abstract void OnMissing(string path);

    /// <summary>
    /// Deletes the folder and everything in it.
    /// </summary>
    /// <returns>True when the folder is gone (deleted or missing); false when it could not be deleted.</returns>
    public bool Delete(string path)
    {
        try
        {
            if (Directory.Exists(path))
            {
                OnDeleting(path);
                Directory.Delete(path, true);
            }
            else
            {
                OnMissing(path);
            }

            return true;
        }
        catch (DirectoryNotFoundException)
        {
            OnMissing(path);
            return true;
        }
        catch (Exception ex)
        {
            OnError(ex, path);
            return false;
        }
    }
}

public class LoggedSafeDirectoryDeleter : SafeDirectoryDeleter
{
    private readonly ILogger _logger;

    public LoggedSafeDirectoryDeleter(ILogger logger)
    {
        _logger = logger;
    }

    protected override void OnDeleting(string path)
    {
        _logger.LogInformation($"Deleting folder '{path}'");
    }

    protected override void OnError(Exception ex, string path)
    {
        _logger.LogError("{ex}", ex);
    }

    protected override void OnMissing(string path)
    {
    }
}

/// <summary>
/// As LoggedSafeDirectoryDeleter, logging the deletions at debug level.
/// </summary>
public class DebugLoggedSafeDirectoryDeleter : LoggedSafeDirectoryDeleter
{
    private readonly ILogger _logger;

    public DebugLoggedSafeDirectoryDeleter(ILogger logger) : base(logger)
    {
        _logger = logger;
    }

    protected override void OnDeleting(string path)
    {
        _logger.LogDebug($"Deleting folder '{path}'");
    }
}
