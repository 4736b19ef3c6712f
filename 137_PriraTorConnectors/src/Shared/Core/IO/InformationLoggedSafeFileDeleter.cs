/*
 * Deletes files through the SafeFileDeleter flow, logging each attempted deletion at information
 * level and each failure as an error.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.IO;

internal class InformationLoggedSafeFileDeleter : SafeFileDeleter
{
    private readonly ILogger _logger;

    public InformationLoggedSafeFileDeleter(ILogger logger)
    {
        _logger = logger;
    }

    protected override void OnDeleting(string path)
    {
        _logger.LogInformation($"Deleting file '{path}'");
    }

    protected override void OnError(Exception ex, string path)
    {
        _logger.LogError("{ex}", ex);
    }

    /// <summary>
    /// Missing files are skipped without logging, and the base Delete still returns true.
    /// </summary>
    protected override void OnMissing(string path)
    {
    }
}
