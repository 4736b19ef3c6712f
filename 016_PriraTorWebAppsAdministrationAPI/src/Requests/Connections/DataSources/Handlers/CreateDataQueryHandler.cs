/*
 * Adds a new data source to the cached settings list. Handle gives the request payload a fresh
 * Guid and maps it to a ConnectionDataSource through a mapper built once from ConnectionsProfile.
 * It encrypts a non-empty connection string on that mapped copy and rejects a name clash, ignoring
 * case, with HTTP 409. Only then does it append the entry and await Save.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Forms.Domain.Contracts.Form;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources.Handlers;

public class CreateDataQueryHandler : IRequestHandler<CreateDataSourceRequest, DataSource>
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

    public CreateDataQueryHandler(
        SettingsManager settingsManager,
        IEncryptionHelper encryptionHelper)
    {
        _settingsManager = settingsManager;
        this._encryption = encryptionHelper;
    }

    public async Task<DataSource> Handle(CreateDataSourceRequest request, CancellationToken cancellationToken)
    {
        var model = request.DataSource;

        model.Id = Guid.NewGuid();

        var source = _settingsManager.Cached.ConnectionDataSources;
        var jsonModel = Mapper.Map<ConnectionDataSource>(model);

        // Encryption changes only the mapped copy that gets stored; a null or empty string is
        // stored as mapped, without calling Encrypt.
        if (!String.IsNullOrEmpty(jsonModel.ConnectionString))
        {
            jsonModel.ConnectionString = _encryption.Encrypt(jsonModel.ConnectionString);
        }

        // The fresh id matches no entry, so any existing name equal ignoring case, such as Sales
        // against sales, throws 409 before anything is added.
        if (source.Any(y => y.Name.ToLower() == model.Name.ToLower()
                            && y.Id != model.Id))
            throw new HttpResponseException(HttpStatusCode.Conflict);

        source.Add(jsonModel);

        await _settingsManager.Save();

        return model;
    }
}
