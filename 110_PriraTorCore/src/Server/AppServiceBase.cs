/*
 * Runs a background service's work, which subclasses supply as ExecuteCoreAsync. A flag under a
 * private lock stops one instance from running twice at once. A ServiceLock must then be taken
 * before the work starts, and it is released when the work ends. Any exception, including a failed
 * lock, is reported through the failure notifier and then rethrown to the host.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.StartupAndExit;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Server
{
    public abstract class AppServiceBase :
        BackgroundService
    {
        private readonly object _syncLock = new object();
        private bool _isRunning;

        public AppServiceBase(
            AppContext app_context,
            AppServiceHost service_host,
            ServiceLock service_lock,
            INotifyBackgroundServiceFailure service_failure_notifier,
            PriraTor.Core.Common.Notifications.IEventNotifier event_notifier,
            ILogger logger)
        {
            _appContext = app_context;
            Host = service_host;
            _serviceLock = service_lock;
            _serviceFailureNotifier = service_failure_notifier;
            _eventNotifier = event_notifier;
            _logger = logger;
        }

        public AppServiceHost Host { get; }

        /// <summary>
        /// Reads through Host, while the protected _appContext field keeps the constructor's own
        /// argument; the two match only if the caller passed the same context to both.
        /// </summary>
        public AppContext AppContext => Host.AppContext;

        protected readonly AppContext _appContext;
        protected readonly INotifyBackgroundServiceFailure _serviceFailureNotifier;
        protected readonly ServiceLock _serviceLock;
        protected readonly Common.Notifications.IEventNotifier _eventNotifier;
        protected readonly ILogger _logger;

        protected override async Task ExecuteAsync(CancellationToken stopping_token)
        {
            // A second concurrent call on this instance throws here, before the try, so it neither
            // touches the service lock nor clears the flag of the running call.
            lock (_syncLock)
            {
                if (_isRunning)
                {
                    throw new InvalidOperationException("Application service is already running");
                }

                _isRunning = true;
            }

            try
            {
                if (!_serviceLock.TryLock())
                {
                    throw new Exception("Unable to start, application service is running in another process");
                }

                try
                {
                    await ExecuteCoreAsync(stopping_token).ConfigureAwait(false);
                }
                finally
                {
                    // Sits in an inner finally so the lock is released only after TryLock
                    // succeeded, even when the work throws.
                    _serviceLock.Unlock();
                }
            }
            catch
            {
                // The bare catch also takes cancellation exceptions from ExecuteCoreAsync, so they
                // too set the failure exit code.
                _serviceFailureNotifier.Notify();
                throw;
            }
            finally
            {
                lock (_syncLock)
                {
                    _isRunning = false;
                }
            }
        }

        protected abstract Task ExecuteCoreAsync(CancellationToken stopping_token);
    }
}
