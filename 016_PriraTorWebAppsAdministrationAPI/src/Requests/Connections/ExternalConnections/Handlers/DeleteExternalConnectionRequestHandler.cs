/*
 * Removes an external connection from the cached settings by Id and saves, refusing built-in
 * connections with 405. An Id with no match does nothing and skips saving. For a Microsoft Graph
 * connection that references an OAuth provider, the OAuth session for that provider is deleted
 * before the connection is removed.
 */
using System.Net;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Requests.Connections;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Feature.OAuth;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections.Handlers;

internal class DeleteExternalConnectionRequestHandler : IRequestHandler<DeleteExternalConnectionRequest>
{
	private readonly SettingsManager _settingsManager;
	private readonly IOAuthService _oauthService;
	private static readonly IMapper Mapper = createMapper();

	private static IMapper createMapper()
	{
		var config = new MapperConfiguration(cfg =>
		{
			cfg.AddProfile<ConnectionsProfile>();
		});

		return config.CreateMapper();
	}
	
	public DeleteExternalConnectionRequestHandler(SettingsManager settingsManager, IOAuthService oauthService)
	{
		_settingsManager = settingsManager;
		_oauthService = oauthService;
	}

	public async Task Handle(DeleteExternalConnectionRequest request, CancellationToken cancellationToken)
	{
		var existing = _settingsManager.Cached.ExternalConnections
			.Where(y => y.Id == request.ExternalConnectionId)
			.FirstOrDefault();

		// A null result is not IBuiltInSetting, so a missing Id falls through to the null check
		// below.
		if (existing is IBuiltInSetting)
			throw new HttpResponseException(HttpStatusCode.MethodNotAllowed, "Unable to delete built in field");
		
		
		if (existing != null)
		{
			// The session is deleted first, so a failure there throws before the connection leaves
			// the cache and nothing is saved.
			if (existing is MicrosoftGraphExternalConnection graphExternalConnection)
			{
				// Delete OAuth session if this connection has one
				if (graphExternalConnection.OAuthProviderId.HasValue)
				{
					await _oauthService.DeleteSession(graphExternalConnection.OAuthProviderId.Value, false);
				}
			}
			
			_settingsManager.Cached.ExternalConnections.Remove(existing);
			await _settingsManager.Save(true);
		}
	}
}
