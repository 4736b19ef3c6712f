/*
 * Returns one data source by id with its connection string decrypted. Handle maps the first cached
 * entry whose Id matches into a new DataSource, leaving the cached entry encrypted.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Encryption;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources.Handlers;

public class GetDataQueryHandler : IRequestHandler<GetDataSourceRequest, DataSource>
{
     private static readonly IMapper Mapper = createMapper();

    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryption;

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<ConnectionsProfile>();
        });

        return config.CreateMapper();
    }

    public GetDataQueryHandler(SettingsManager settingsManager,
        IEncryptionHelper encryptionHelper)
    {
        _settingsManager = settingsManager;
        this._encryption = encryptionHelper;
    }

    public async Task<DataSource> Handle(GetDataSourceRequest request, CancellationToken cancellationToken)
    {
        var results = Mapper.Map<DataSource>(_settingsManager.Cached.ConnectionDataSources
            .FirstOrDefault(r => r.Id == request.Id));

        // A null result goes straight back to the caller, with no decryption attempted.
        if (results == null)
        {
            return null;
        }

        // As in the list handler, null or empty becomes an empty string, and only non-empty values
        // reach Decrypt.
        if (!String.IsNullOrEmpty(results.ConnectionString))
        {
            results.ConnectionString = _encryption.Decrypt(results.ConnectionString);
        }
        else
        {
            results.ConnectionString = "";
        }

        return results;

    }
}
