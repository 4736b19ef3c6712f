// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Its copy under
// 137_PriraTorConnectors/src/Shared/Core/IO is joined here as a public library, holding only what callers use.
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.IO;

public class LoggedSafeFileDeleter : SafeFileDeleter
{
    private readonly ILogger _logger;

    /// <summary>
    /// Deletions are logged at Debug level. Missing files are not logged.
    /// </summary>
    public LoggedSafeFileDeleter(ILogger logger)
    {
        _logger = logger;
    }

    protected override void OnDeleting(string path)
    {
        _logger.LogDebug($"Deleting file '{path}'");
    }

    protected override void OnError(Exception ex, string path)
    {
        _logger.LogError("{ex}", ex);
    }

    protected override void OnMissing(string path)
    {
    }
}
