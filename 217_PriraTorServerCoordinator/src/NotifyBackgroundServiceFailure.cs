/*
 * Marks the process as failed by setting the process exit code to 1. When hosted as a Windows
 * service, it also sets the service lifetime's exit code to 1, so stopping the service reports a
 * failure rather than a clean exit.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Server.Coordinator
{
    internal sealed class NotifyBackgroundServiceFailure(
        IHostLifetime host_lifetime,
        ILogger<NotifyBackgroundServiceFailure> logger) : INotifyBackgroundServiceFailure
    {
        private readonly IHostLifetime _hostLifetime = host_lifetime;
        private readonly ILogger<NotifyBackgroundServiceFailure> _logger = logger;

        public void Notify()
        {
            _logger.LogInformation("Setting exit code for background service failure");

            Environment.ExitCode = 1;
            if (_hostLifetime is WindowsServiceLifetime windowsServiceLifetime)
            {
                windowsServiceLifetime.ExitCode = 1;
            }
        }
    }
}
