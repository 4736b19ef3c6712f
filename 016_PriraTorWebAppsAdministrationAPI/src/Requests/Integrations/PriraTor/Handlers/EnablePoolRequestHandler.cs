/*
 * Finds a cached pool by id, answers 404 if it is absent, and sets Enabled to true before saving
 * the settings.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class EnablePoolRequestHandler : IRequestHandler<EnablePoolRequest>
{
    private readonly SettingsManager _settingManager;

    public EnablePoolRequestHandler(SettingsManager settingManager)
    {
        _settingManager = settingManager;
    }

    public async Task Handle(EnablePoolRequest request, CancellationToken cancellationToken)
    {
        var pool = _settingManager.Cached.PriraTorServerPool.Find(serverPool => serverPool.Id == request.Id);
        if (pool == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        // An already-enabled pool skips Save, so enabling it twice does no second write.
        if (pool.Enabled)
            return;

        pool.Enabled = true;
        await _settingManager.Save();
    }
}
