using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.IO;

/// <summary>
/// Like LoggedSafeFileDeleter, but deletions are logged at Information level (Core's audit database removal uses it).
/// </summary>
public class InformationLoggedSafeFileDeleter : SafeFileDeleter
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

    protected override void OnMissing(string path)
    {
    }

    protected override void OnError(Exception ex, string path)
    {
        _logger.LogError("{ex}", ex);
    }
}
