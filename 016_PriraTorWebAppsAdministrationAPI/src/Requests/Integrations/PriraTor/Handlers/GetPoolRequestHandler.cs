/*
 * Looks up one server pool in the cached settings by id and returns it mapped to the Pool API
 * model, throwing a 404 HttpResponseException when no pool matches.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class GetPoolRequestHandler : IRequestHandler<GetPoolRequest, Pool>
{
    /// <summary>
    /// Built once from AdministrationPriraTorServerProfile and shared across requests.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(expression =>
    {
        expression.AddProfile<AdministrationPriraTorServerProfile>();
    }).CreateMapper();

    private readonly SettingsManager _settingsManger;

    public GetPoolRequestHandler(SettingsManager settingsManger)
    {
        _settingsManger = settingsManger;
    }

    public Task<Pool> Handle(GetPoolRequest request, CancellationToken cancellationToken)
    {
        var pool = _settingsManger.Cached.PriraTorServerPool.Find(serverPool => serverPool.Id == request.Id);
        if (pool == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        // No awaiting is needed here, so the mapped result is wrapped in a completed task.
        return Task.FromResult(Mapper.Map<Pool>(pool));
    }
}
