/*
 * Returns one password store by Id, mapped to the API model, with 404 when no entry has that Id.
 * The stored Value is cleared on the result, so callers do not receive the encrypted secret.
 */
using System.Net;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.API.Requests.Connections;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore.Handlers;

public class GetPasswordStoreHandler: IRequestHandler<GetPasswordStoreRequest, Requests.Connections.PasswordStore.PasswordStore>
{
	private readonly SettingsManager _settingsManager;
	private readonly IEncryptionHelper _encryption;
	private static readonly IMapper Mapper = createMapper();

	private static IMapper createMapper()
	{
		var config = new MapperConfiguration(cfg =>
		{
			cfg.AddProfile<ConnectionsProfile>();
		});

		return config.CreateMapper();
	}


	public GetPasswordStoreHandler(SettingsManager settingsManager, IEncryptionHelper encryptionHelper)
	{
		_settingsManager = settingsManager;
		_encryption = encryptionHelper;
	}
	
	public async Task<Requests.Connections.PasswordStore.PasswordStore> Handle(GetPasswordStoreRequest request, CancellationToken cancellationToken)
	{
		var existing =
			_settingsManager.Cached.ConnectionPasswordStores.FirstOrDefault(r => r.Id == request.Id);
		// The lookup reads only the cache, and no Save follows, so this read persists nothing.
		if (existing == null)
			throw new HttpResponseException(HttpStatusCode.NotFound, null);
		
		var result = Mapper.Map<Requests.Connections.PasswordStore.PasswordStore>(existing);
		// Cleared on the mapped copy after mapping, so the cached entry keeps its encrypted Value.
		result.Value = null;
		
		return result;
	}
}
