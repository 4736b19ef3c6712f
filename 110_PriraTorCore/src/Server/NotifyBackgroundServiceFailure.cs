/*
 * Reports a background service failure by setting exit codes, with a do-nothing variant for
 * callers that need none.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Core.Server
{
    internal sealed class NotifyBackgroundServiceFailure : INotifyBackgroundServiceFailure
    {
        public NotifyBackgroundServiceFailure(
            IHostLifetime host_lifetime,
            ILogger<NotifyBackgroundServiceFailure> logger)
        {
            _hostLifetime = host_lifetime;
            _logger = logger;
        }

        /// <summary>
        /// Sets the process exit code to 1. When the host runs as a Windows service, it also sets
        /// the service lifetime's exit code, which the service reports to the service manager when
        /// it stops.
        /// </summary>
        public void Notify()
        {
            _logger.LogInformation("Setting exit code for background service failure");

            System.Environment.ExitCode = 1;

            if (_hostLifetime is WindowsServiceLifetime windows_service_life_time)
            {
                windows_service_life_time.ExitCode = 1;
            }
        }

        private readonly IHostLifetime _hostLifetime;
        private readonly ILogger<NotifyBackgroundServiceFailure> _logger;
    }

    /// <summary>
    /// Shared no-op instance; the private constructor leaves Instance as the only way to get one.
    /// </summary>
    public sealed class NullNotifyBackgroundServiceFailure : INotifyBackgroundServiceFailure
    {
        private NullNotifyBackgroundServiceFailure()
        {
        }

        public void Notify()
        {
        }

        public static NullNotifyBackgroundServiceFailure Instance { get; } 
            = new NullNotifyBackgroundServiceFailure();
    }
}
