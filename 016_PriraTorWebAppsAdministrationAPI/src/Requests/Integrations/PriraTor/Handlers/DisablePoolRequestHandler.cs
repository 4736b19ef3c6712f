/*
 * Marks a cached server pool as disabled by id and saves the settings, answering 404 when no pool
 * has that id.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class DisablePoolRequestHandler : IRequestHandler<DisablePoolRequest>
{
    private readonly SettingsManager _settingManager;

    public DisablePoolRequestHandler(SettingsManager settingManager)
    {
        _settingManager = settingManager;
    }

    public async Task Handle(DisablePoolRequest request, CancellationToken cancellationToken)
    {
        var pool = _settingManager.Cached.PriraTorServerPool.Find(serverPool => serverPool.Id == request.Id);
        if (pool == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        // A pool that is already disabled returns early, so repeated calls write nothing and still
        // succeed.
        if (!pool.Enabled)
            return;

        pool.Enabled = false;
        // The flag is changed on the cached object first, so the new value is what Save persists.
        await _settingManager.Save();
    }
}
