/*
 * Deletes a cached connection data query by id, but only when a usage lookup sent through the
 * mediator reports no uses; otherwise it rejects the request with a 400 error. The lookup runs
 * before any change, so a refused delete leaves the cached settings as they were, and a successful
 * removal is then persisted by saving the settings.
 */
using System.Net;
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries.Handlers;

public class DeleteDataQueryHandler : IRequestHandler<DeleteDataQueryRequest>
{
    private readonly SettingsManager _settingsManager;
    private readonly IMediator _mediator;
    /// <summary>
    /// Built once per handler type from the connections mapping profile and shared by every
    /// instance of this handler.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
        return new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<ConnectionsProfile>();
        }).CreateMapper();
    }

    public DeleteDataQueryHandler(SettingsManager settingsManager, IMediator mediator)
    {
        _settingsManager = settingsManager;
        _mediator = mediator;
    }

    public async Task Handle(DeleteDataQueryRequest request, CancellationToken cancellationToken)
    {
        var id = request.Id;

        var model = _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(r => r.Id == id);
        // An unknown id is not treated as an error: the handler returns without sending a usage
        // lookup or saving.
        if (model == null) return;

        var usageResponse = await _mediator.Send(new GetDataQueryUsageRequest(id));
        if (usageResponse.DataQueryUsage.Any())
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest, "Data Query is in use and cannot be deleted");
        }

        _settingsManager.Cached.ConnectionDataQueries.Remove(Mapper.Map(model, new ConnectionDataQuery()));
        await _settingsManager.Save(true);
    }
}
