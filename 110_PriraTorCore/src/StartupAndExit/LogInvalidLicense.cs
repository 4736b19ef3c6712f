/*
 * Logs why startup is refused for an invalid license: a concurrent license gets a message that
 * none came from the server, and any other license gets a message naming the configured license
 * file path.
 */
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.StartupAndExit;

public class LogInvalidLicense : INotifyInvalidLicense
{
    private readonly string _licensePath;
    private readonly ILogger _logger;

    public LogInvalidLicense(string license_path, ILogger logger)
    {
        _licensePath = license_path;
        _logger = logger;
    }

    public void Notify(ApplicationLicense license)
    {
        if (license.IsConcurrent)
        {
            _logger.LogWarning($"Unable to obtain license from server. Unable to start without a valid license.");

            return;
        }

        _logger.LogWarning($"There is no valid license file installed at '{_licensePath}'. Unable to start without a valid license.");
    }
}
