using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Ixlevan.Authority.Purchases.WebApi;

#nullable enable

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service
{
    /// <summary>
    /// Provides the OAuth 2 access token held by a client authorisation.
    /// </summary>
    /// <seealso cref="Ixlevan.Authority.Purchases.WebApi.IAuthenticationHandler"/>
    internal class OAuthClientAuthorisationAuthenticationHandler : IAuthenticationHandler
    {
        #region Fields

        private readonly ClientAuthorisation _authorisation;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuthClientAuthorisationAuthenticationHandler"/>
        /// class with the specifed client authorisation.
        /// </summary>
        /// <param name="authorisation">
        /// A client authorisation.
        /// </param>
        public OAuthClientAuthorisationAuthenticationHandler(ClientAuthorisation authorisation)
        {
            _authorisation = authorisation;
        }

        #endregion Constructors

        #region IAuthenticationHandler Members

        /// <summary>
        /// Always <c>false</c>.
        /// </summary>
        public bool CanBeInvalidated { get { return false; } }

        /// <summary>
        /// Gets an API access token.
        /// </summary>
        /// <param name="cancellation_token">
        /// The cancellation token.
        /// </param>
        /// <returns>
        /// The access token.
        /// </returns>
        public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            // Returns the token held at the time of the call as an already completed task. Nothing
            // is fetched or refreshed, and the cancellation token is unused. The result is null
            // when the authorisation or its OAuth data is null.
            return Task.FromResult(_authorisation?.OAuth?.AccessToken)!;
        }

        /// <summary>
        /// Always throws an exception.
        /// </summary>
        /// <param name="cancellation_token">
        /// The cancellation token.
        /// </param>
        /// <returns>
        /// A task representing the signalling of the token's invalidation.
        /// </returns>
        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            // Throws when called rather than returning a faulted task. CanBeInvalidated reports
            // false to match.
            throw new NotSupportedException();            
        }

        #endregion IAuthenticationHandler Members
    }
}
