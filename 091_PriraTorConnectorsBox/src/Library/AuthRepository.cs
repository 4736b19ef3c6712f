/*
 * Adapts a connector ISession to the Box SDK's auth repository by wrapping the session's access
 * token in a bearer OAuthSession. The static factory fetches the first token, and
 * RefreshAccessTokenAsync invalidates the connector session, fetches a new token and replaces
 * Session. The private constructor means instances come only from CreateSessionAsync.
 */
using System;
using System.Threading.Tasks;
using Box.V2.Auth;

namespace PriraTor.Connectors.Box.Library
{
    internal class AuthRepository : IAuthRepository
    {
        public event EventHandler SessionInvalidated;
        public event EventHandler<SessionAuthenticatedEventArgs> SessionAuthenticated;

        private readonly ISession _connectorSession;

        public OAuthSession Session { get; private set; }


        public static async Task<AuthRepository> CreateSessionAsync(ISession session)
        {
            var access_token = await session.GetAccessTokenAsync().ConfigureAwait(false);

            return new AuthRepository(session, CreateOAuthSessionFromAccessToken(access_token));
        }

        private AuthRepository(ISession connectors_session, OAuthSession box_session)
        {
            _connectorSession = connectors_session;
            Session = box_session;
        }

        public Task<OAuthSession> AuthenticateAsync(string auth_code)
        {
            throw new NotSupportedException();
        }

        public Task LogoutAsync()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The incoming access_token argument is ignored and overwritten by whatever the connector
        /// session returns after invalidation.
        /// </summary>
        public async Task<OAuthSession> RefreshAccessTokenAsync(string access_token)
        {
            await _connectorSession.InvalidateAsync().ConfigureAwait(false);

            access_token = await _connectorSession.GetAccessTokenAsync().ConfigureAwait(false);

            Session = CreateOAuthSessionFromAccessToken(access_token);

            return Session;
        }

        private static OAuthSession CreateOAuthSessionFromAccessToken(string access_token)
        {
            // No refresh token and an expiry of 0 are passed, so renewal happens only here through
            // RefreshAccessTokenAsync asking the connector session again.
            return new OAuthSession(access_token, null, 0, "bearer");
        }
    }
}
