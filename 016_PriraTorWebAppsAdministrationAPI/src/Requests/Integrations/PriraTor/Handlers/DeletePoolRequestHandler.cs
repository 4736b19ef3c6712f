/*
 * Deletes a server pool from the cached settings by id and persists the change. An unknown id
 * raises a 404 HttpResponseException; otherwise the pool is removed from the in-memory list and
 * the settings are saved.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class DeletePoolRequestHandler : IRequestHandler<DeletePoolRequest>
{
    private readonly SettingsManager _settingsManager;

    public DeletePoolRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Handle(DeletePoolRequest request, CancellationToken cancellationToken)
    {
        var serverPool = _settingsManager.Cached.PriraTorServerPool.Find(serverPool => serverPool.Id == request.Id);
        if (serverPool == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        // Remove returns false when the list no longer holds the pool, and the handler then throws
        // instead of saving.
        if (!_settingsManager.Cached.PriraTorServerPool.Remove(serverPool))
            throw new InvalidOperationException("Unable to remove pool");
        await _settingsManager.Save();
    }
}
