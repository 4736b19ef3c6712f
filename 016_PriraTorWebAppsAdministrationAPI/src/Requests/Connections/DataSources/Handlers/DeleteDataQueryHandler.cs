/*
 * Deletes a data source from the cached settings unless it is still in use. Handle looks the id up
 * and returns quietly when it is absent. Otherwise it asks the mediator for the source's usages
 * through GetDataSourceUsageRequest and throws HTTP 400 when any exist. Only after that check is
 * the entry removed and Save awaited.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Domain.Contracts.Connections;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources.Handlers;

public class DeleteDataQueryHandler : IRequestHandler<DeleteDataSourceRequest>
{
    private static readonly IMapper Mapper = createMapper();
    private readonly SettingsManager _settingsManager;
    private readonly IMediator _mediator;

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<ConnectionsProfile>();
        });

        return config.CreateMapper();
    }

    public DeleteDataQueryHandler(
        SettingsManager settingsManager,
        IMediator mediator)
    {
        _settingsManager = settingsManager;
        _mediator = mediator;
    }

    public async Task Handle(DeleteDataSourceRequest request, CancellationToken cancellationToken)
    {
        var id = request.Id;
        var record = _settingsManager.Cached.ConnectionDataSources.FirstOrDefault(r => r.Id == id);

        // An unknown id is not an error, so repeating a delete succeeds without touching storage.
        if (record == null) return;

        var usage = await _mediator.Send(new GetDataSourceUsageRequest(id));

        // Even one usage blocks the delete, before the list or storage is changed.
        if (usage.DataSourceUsage.Any())
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest,
                "Data Source is in use and cannot be deleted");
        }

        _settingsManager.Cached.ConnectionDataSources.Remove(Mapper.Map<ConnectionDataSource, ConnectionDataSource>(record, new ConnectionDataSource()));

        await _settingsManager.Save();
    }
}
