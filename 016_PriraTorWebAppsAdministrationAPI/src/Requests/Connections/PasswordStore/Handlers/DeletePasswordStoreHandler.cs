/*
 * Removes a password store entry, found by Id, from the cached settings and saves. An Id with no
 * match returns without saving.
 */
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Requests.Connections;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore.Handlers;

public class DeletePasswordStoreHandler: IRequestHandler<DeletePasswordStoreRequest>
{
	private readonly SettingsManager _settingsManager;
	
	/// <summary>
	/// Built once from ConnectionsProfile when the type is first used and shared by all instances.
	/// </summary>
	private static readonly IMapper Mapper = createMapper();

	private static IMapper createMapper()
	{
		var config = new MapperConfiguration(cfg => { cfg.AddProfile<ConnectionsProfile>(); });

		return config.CreateMapper();
	}

	public DeletePasswordStoreHandler(SettingsManager settingsManager)
	{
		_settingsManager = settingsManager;
	}

	public async Task Handle(DeletePasswordStoreRequest request, CancellationToken cancellationToken)
	{
		var key = request.Id;
		var existing =
			_settingsManager.Cached.ConnectionPasswordStores.FirstOrDefault(r => r.Id == key);
		// Returning early means deleting an unknown or already removed Id succeeds silently rather
		// than reporting 404.
		if (existing == null) return;

		_settingsManager.Cached.ConnectionPasswordStores.Remove(Mapper.Map(existing, new ConnectionPasswordStore()));
		await _settingsManager.Save(true);
	}
}
