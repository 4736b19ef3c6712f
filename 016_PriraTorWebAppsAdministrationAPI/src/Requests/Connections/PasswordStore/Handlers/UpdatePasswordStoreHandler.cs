/*
 * Replaces a stored password store with the request payload, keyed by the Id taken from the
 * request rather than the payload. It returns 404 for an unknown Id and 409 when another entry has
 * the same name ignoring case. A non-empty Value is encrypted, while an empty one keeps the stored
 * ciphertext. The entry is swapped in at its old index and the settings are saved.
 */
using System.Net;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using PriraTor.WebApps.Administration.API.Requests.Connections;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore.Handlers;

public class UpdatePasswordStoreHandler: IRequestHandler<UpdatePasswordStoreRequest>
{
	private readonly SettingsManager _settingsManager;
	private readonly IEncryptionHelper _encryption;
	
	private static readonly IMapper Mapper = createMapper();

	private static IMapper createMapper()
	{
		var config = new MapperConfiguration(cfg => { cfg.AddProfile<ConnectionsProfile>(); });

		return config.CreateMapper();
	}

	public UpdatePasswordStoreHandler(SettingsManager settingsManager, IEncryptionHelper encryptionHelper)
	{
		_settingsManager = settingsManager;
		_encryption = encryptionHelper;
	}

	public async Task Handle(UpdatePasswordStoreRequest request, CancellationToken cancellationToken)
	{
		var model = request.Payload!;
		// Overwriting the payload Id lets the conflict check exclude the entry being edited, so
		// renaming 'Prod' to 'PROD' passes.
		model.Id = request.PasswordStoreId;
		
		var existing = _settingsManager.Cached.ConnectionPasswordStores;
		var result = existing.FirstOrDefault(r => r.Id == request.PasswordStoreId);
		if (result == null)
			throw new HttpResponseException(HttpStatusCode.NotFound, null);
		
		// Check name conflicts
		var nameConflict = existing.Any(y => y.Name.ToLower() == model.Name.ToLower() && y.Id != model.Id);
		if (nameConflict)
			throw new HttpResponseException(HttpStatusCode.Conflict, null);
		
		// Replacing at the found index keeps the entry's place in the list instead of appending
		// it.
		var courtIndex = existing.IndexOf(result);
		if (!string.IsNullOrEmpty(model.Value))
		{
			model.Value = _encryption.Encrypt(model.Value);
		}
		else
		{
			// If no new value is provided, retain the existing encrypted value
			model.Value = result.Value;
		}
		existing[courtIndex] = Mapper.Map<Requests.Connections.PasswordStore.PasswordStore, Infrastructure.Models.Connections.ConnectionPasswordStore>(model, new Infrastructure.Models.Connections.ConnectionPasswordStore());
		await _settingsManager.Save(true);
	}
}
