/*
 * Lists every data source with its connection string decrypted and its usage count filled in.
 * Handle maps the cached ConnectionDataSources into new DataSource objects, so the changes that
 * follow stay off the cache. For each source it decrypts the string and sends a
 * GetDataSourceUsageRequest through the mediator.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Encryption;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources.Handlers;

public class GetDataQueriesHandler : IRequestHandler<GetDataSourcesRequest, DataSource[]>
{
    private static readonly IMapper Mapper = createMapper();

    private readonly SettingsManager _settingsManager;
    private readonly IMediator _mediator;
    private readonly IEncryptionHelper _encryption;

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<ConnectionsProfile>();
        });

        return config.CreateMapper();
    }

    public GetDataQueriesHandler(SettingsManager settingsManager,
        IEncryptionHelper encryptionHelper, IMediator mediator)
    {
        _settingsManager = settingsManager;
        this._encryption = encryptionHelper;
        _mediator = mediator;
    }

    public async Task<DataSource[]> Handle(GetDataSourcesRequest request, CancellationToken cancellationToken)
    {
        var results = Mapper.Map<DataSource[]>(_settingsManager.Cached.ConnectionDataSources);

        foreach (var source in results)
        {
            // Null and empty both become an empty string, so callers never see null here.
            if (!String.IsNullOrEmpty(source.ConnectionString))
            {
                source.ConnectionString = _encryption.Decrypt(source.ConnectionString);
            }
            else
            {
                source.ConnectionString = "";
            }


            // Usage requests run one after another, one per source; a source with a null Id keeps
            // its mapped DataSourceUses.
            if (source.Id != null)
            {
                //get usage count
                GetDataSourceUsageResponse response = await _mediator.Send(new GetDataSourceUsageRequest(source.Id.Value));
                source.DataSourceUses = response.DataSourceUsage.Count();
            }

        }

        return results;
    }
}
