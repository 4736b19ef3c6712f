/*
 * Updates one cached pool entry from a MediatR request. It finds the entry by id and copies the
 * payload onto it in place. It then saves the settings and returns the entry mapped to the API
 * model; an unknown id gives a 404.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Linq;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class UpdatePoolRequestHandler : IRequestHandler<UpdatePoolRequest, Models.Integrations.PriraTor.Pool>
{
    private readonly SettingsManager _manager;

    public UpdatePoolRequestHandler(SettingsManager manager)
    {
        _manager = manager;
    }

    public async Task<Models.Integrations.PriraTor.Pool> Handle(UpdatePoolRequest request, CancellationToken cancellationToken)
    {
        var instance = _manager.Cached.PriraTorServerPool.FirstOrDefault(p => p.Id == request.Id);
        if (instance == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound);
        }

        // This mutates the cached object itself, so the save below persists the change.
        Mapper.Map(request.Payload, instance);

        await _manager.Save(true);

        return Mapper.Map<Models.Integrations.PriraTor.Pool>(instance);
    }
    
    /// <summary>
    /// Built once and shared by every handler instance; this profile is the only mapping source for
    /// both Map calls.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(
        expression =>
        {
            expression.AddProfile<AdministrationPriraTorServerProfile>();
        }).CreateMapper();
}
