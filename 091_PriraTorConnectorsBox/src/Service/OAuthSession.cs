/*
 * Gives the Box client the access token already held in the SDK's ClientAuthorisation, or null
 * when no OAuth grant is present. The session cannot be refreshed: CanBeInvalidated is false and
 * InvalidateAsync throws NotSupportedException.
 */
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Box.Service
{
	internal class OAuthSession : ISession
	{
		private readonly ClientAuthorisation _clientAuthorisation;

		public OAuthSession(ClientAuthorisation client_authorisation)
		{
			_clientAuthorisation = client_authorisation;
		}

		public bool CanBeInvalidated => false;

		public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
		{
			return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);
		}

		public Task InvalidateAsync(CancellationToken cancellation_token)
		{
			throw new NotSupportedException();
		}
	}
}
