/*
 * Links one API client to the user's authorisation. It hands over the stored OAuth access token on
 * request and holds a per-session cache that invalidation only clears.
 */
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.Cache;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service
{
	internal class Session : ISession, Blackbaud.AccountsPayableApis.IAuthenticationHandler
	{
		/// <summary>
		/// Reports that the session cannot be invalidated, although InvalidateAsync still clears
		/// the cache if called.
		/// </summary>
		public bool CanBeInvalidated => false;
		public CacheManager Cache { get; }

		public Session(ILogger logger, ClientAuthorisation client_authorisation)
		{
			_logger = logger;
			_clientAuthorisation = client_authorisation;
			Cache = new();
		}

		public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
		{
			// The token is read live from the authorisation on each call and is null when no OAuth
			// data is present; the session itself never refreshes it.
			return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);
		}

		public Task InvalidateAsync(CancellationToken cancellation_token)
		{
			InvalidateCache();

			return Task.CompletedTask;
		}

		private void InvalidateCache()
		{
			_logger.LogInformation("Invalidating session cache");
			Cache.Clear();
		}

		private readonly ILogger _logger;
		private readonly ClientAuthorisation _clientAuthorisation;
	}
}
