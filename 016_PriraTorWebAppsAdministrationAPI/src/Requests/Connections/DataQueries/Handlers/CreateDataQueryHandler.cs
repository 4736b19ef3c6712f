/*
 * Adds a new data query to the cached settings list. Handle gives the request payload a fresh Guid
 * and maps it to a ConnectionDataQuery through a mapper built once from ConnectionsProfile. It
 * rejects a name clash, ignoring case, with HTTP 409, then appends the mapped entry and awaits
 * Save. The caller gets back the same payload object, now carrying its id.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries.Handlers;

public class CreateDataQueryHandler : IRequestHandler<CreateDataQueryRequest, DataQuery>
{
     private static readonly IMapper Mapper = createMapper();

    private readonly SettingsManager _settingsManager;

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<ConnectionsProfile>();
        });

        return config.CreateMapper();
    }

    public CreateDataQueryHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task<DataQuery> Handle(CreateDataQueryRequest request, CancellationToken cancellationToken)
    {
        var model = request.DataQuery;

        model.Id = Guid.NewGuid();

        var source = _settingsManager.Cached.ConnectionDataQueries;

        var jsonModel = Mapper.Map<ConnectionDataQuery>(model);

        // The id was just generated and matches no entry, so this works as a name-only check, and
        // nothing is added when it throws.
        if (source.Any(y => y.Name.ToLower() == model.Name.ToLower()
                            && y.Id != model.Id))
            throw new HttpResponseException(HttpStatusCode.Conflict);

        source.Add(jsonModel);

        await _settingsManager.Save();

        return model;
    }
}
