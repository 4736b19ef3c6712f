/*
 * Returns every cached password store mapped to an array of API models, with Value cleared on each
 * so no stored secret is returned.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.API.Requests.Connections;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore.Handlers;

public class GetPasswordStoresHandler: IRequestHandler<GetPasswordStoresRequest, Requests.Connections.PasswordStore.PasswordStore[]>
{
	private readonly SettingsManager _settingsManager;
	private static readonly IMapper Mapper = createMapper();

	private static IMapper createMapper()
	{
		var config = new MapperConfiguration(cfg =>
		{
			cfg.AddProfile<ConnectionsProfile>();
		});

		return config.CreateMapper();
	}

	public GetPasswordStoresHandler(SettingsManager settingsManager)
	{
		_settingsManager = settingsManager;
	}

	public async Task<Requests.Connections.PasswordStore.PasswordStore[]> Handle(GetPasswordStoresRequest request, CancellationToken cancellationToken)
	{
		// An empty store list maps to an empty array, so the loop runs zero times and an empty
		// array is returned.
		var results = Mapper.Map<Requests.Connections.PasswordStore.PasswordStore[]>(_settingsManager.Cached.ConnectionPasswordStores);
		foreach (var result in results)
		{
			// Only the mapped copies are changed; cached entries keep their encrypted Value.
			result.Value = null;
		}
		
		return results;
	}
}
