/*
 * Replaces a stored data source with the request payload. Handle forces the payload's Id to
 * DataSourceId and throws HTTP 404 when no cached entry has that id. It throws HTTP 409 when
 * another entry shares the name, ignoring case. It then encrypts a new connection string and maps
 * the payload onto the existing entry before awaiting Save.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources.Handlers;

public class UpdateDataQueryHandler : IRequestHandler<UpdateDataSourceRequest>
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

    public UpdateDataQueryHandler(
        SettingsManager settingsManager,
        IEncryptionHelper encryptionHelper)
    {
        _settingsManager = settingsManager;
        this._encryption = encryptionHelper;
    }

    public async Task Handle(UpdateDataSourceRequest request, CancellationToken cancellationToken)
    {
        var model = request.Payload;
        model.Id = request.DataSourceId;

        var source = _settingsManager.Cached.ConnectionDataSources;
        var record = source.FirstOrDefault(r => r.Id == request.DataSourceId);

        if (record == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        // The record being updated is excluded by its Id, so changing only the case of its own
        // name, such as Sales to sales, is allowed.
        if (source.Any(y => y.Name.ToLower() == model.Name.ToLower()
                            && y.Id != model.Id))
            throw new HttpResponseException(HttpStatusCode.Conflict);


        var pos = source.IndexOf(record);

        // An empty or null value keeps the stored string, which is already encrypted and so is not
        // encrypted a second time.
        if (!String.IsNullOrEmpty(model.ConnectionString))
        {
            model.ConnectionString = _encryption.Encrypt(model.ConnectionString);
        }
        else
        {
            model.ConnectionString = record.ConnectionString;
        }

        source[pos] = Mapper.Map<DataSource, ConnectionDataSource>(model, record);

        await _settingsManager.Save();
    }
}
