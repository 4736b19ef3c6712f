// Written for the build: the hosted service Startup adds. When the host starts it runs the web app's Bootstrap
// (licence, storage, settings migration, licence pools, Aspose licences, apps, features, then the scheduler) and
// the host starts serving only after it; a failure there (a refused licence among them) stops the start.
using Microsoft.Extensions.Hosting;

namespace PriraTor.WebApps.Web;

public class WebAppsHostedService : IHostedService
{
    private readonly Bootstrap.Bootstrap _bootstrap;

    public WebAppsHostedService(Bootstrap.Bootstrap bootstrap)
    {
        _bootstrap = bootstrap;
    }

    public Task StartAsync(CancellationToken cancellationToken) => _bootstrap.Run(cancellationToken);

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}
