/*
 * Ends the host application on behalf of the route server. `Kill` first reports a background
 * service failure and then requests a stop, while `Shutdown` only requests the stop. Both skip
 * `StopApplication` if stopping is already under way.
 */
using PriraTor.Core.Server;
using Microsoft.Extensions.Hosting;

namespace PriraTor.Core.Routing;

public sealed class RouteServiceKiller
{
    private readonly IHostApplicationLifetime _applicationLifetime;
    private readonly INotifyBackgroundServiceFailure _serviceFailureNotifier;

    public RouteServiceKiller(IHostApplicationLifetime application_lifetime, INotifyBackgroundServiceFailure service_failure_notifier)
    {
        _applicationLifetime = application_lifetime;
        _serviceFailureNotifier = service_failure_notifier;
    }

    public void Kill()
    {
        // The failure is reported even when the application is already stopping, so a fatal error
        // is never lost.
        _serviceFailureNotifier.Notify();

        if (!_applicationLifetime.ApplicationStopping.IsCancellationRequested)
        {
            _applicationLifetime.StopApplication();
        }
    }

    public void Shutdown()
    {
        if (!_applicationLifetime.ApplicationStopping.IsCancellationRequested)
        {
            _applicationLifetime.StopApplication();
        }
    }
}
