/*
 * Adds a new password store entry to the cached settings and saves it. The request model gets a
 * fresh Id and is mapped to a ConnectionPasswordStore whose non-empty Value is encrypted. It is
 * rejected with 409 when another entry already has the same name ignoring case, and otherwise the
 * request model is returned with its new Id.
 */
using System.Net;
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Requests.Connections;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore.Handlers;

public class CreatePasswordStoreHandler: IRequestHandler<CreatePasswordStoreRequest, Requests.Connections.PasswordStore.PasswordStore>
{
	private readonly SettingsManager _settingsManager;
	private readonly IEncryptionHelper _encryption;
	private static readonly IMapper Mapper = createMapper();

	private static IMapper createMapper()
	{
		var config = new MapperConfiguration(cfg => { cfg.AddProfile<ConnectionsProfile>(); });

		return config.CreateMapper();
	}

	public CreatePasswordStoreHandler(SettingsManager settingsManager, IEncryptionHelper encryptionHelper)
	{
		_settingsManager = settingsManager;
		_encryption = encryptionHelper;
	}

	public async Task<Requests.Connections.PasswordStore.PasswordStore> Handle(CreatePasswordStoreRequest request, CancellationToken cancellationToken)
	{
		var model = request.PasswordStore!;
		// Any Id sent by the caller is replaced, so the name check below cannot exclude an
		// existing entry by Id.
		model.Id = Guid.NewGuid();
		
		var existing = _settingsManager.Cached.ConnectionPasswordStores;
		var newPasswordStore = Mapper.Map<ConnectionPasswordStore>(model);
		if (!string.IsNullOrEmpty(newPasswordStore.Value))
		{
			newPasswordStore.Value = _encryption.Encrypt(newPasswordStore.Value);
		}
		// Check name conflicts
		var nameConflict = existing.Any(y => y.Name.ToLower() == model.Name.ToLower() && y.Id != model.Id);

		// Names are compared after ToLower, so 'Prod' and 'prod' conflict; the throw comes before
		// Add, so nothing is stored or saved.
		if (nameConflict)
			throw new HttpResponseException(HttpStatusCode.Conflict, null);

		existing.Add(newPasswordStore);
		await _settingsManager.Save(true);

		return model;
	}
}
