/*
 * Uses the same deletion hooks as the information-level deleter, but logs each deletion at debug
 * level. Errors are still logged as errors.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.IO;

internal class LoggedSafeFileDeleter : SafeFileDeleter
{
    private readonly ILogger _logger;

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

    /// <summary>
    /// No log for a missing file; the base Delete still counts it as success.
    /// </summary>
    protected override void OnMissing(string path)
    {
    }
}
