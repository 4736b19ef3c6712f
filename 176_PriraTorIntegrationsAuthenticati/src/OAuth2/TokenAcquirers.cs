// Joined from 039_PriraTorWebAppsConnectorsAuthent/src/OAuth2 (the web app's copy of this OAuth2 client), in the namespace this part's files name.
namespace PriraTor.Integrations.Authentication.OAuth2
{
    using System;
    using System.Threading.Tasks;
    using System.Threading;
    using PriraTor.Integrations.Authentication.OAuth2.ClientAuthentication;

    /// <summary>
    /// Renews a token by passing the current token, refresh token included, to the configured
    /// flow's refresh step.
    /// </summary>
    internal class RefreshTokenAcquirer : IOAuth2TokenAcquirer
    {
        private readonly IOAuth2AuthorisationFlow _authenticationHandler;

        public RefreshTokenAcquirer(IOAuth2AuthorisationFlow authenticationHandler)
        {
            _authenticationHandler = authenticationHandler;
        }

        public async Task<OAuthToken> Acquire(OAuthToken currentToken, CancellationToken cancellationToken) => 
            TokenResultConverter.ToOAuthToken(await _authenticationHandler.RefreshTokenAsync(currentToken, cancellationToken).ConfigureAwait(false));
    }

    internal class TokenClientAuthenticatorFactory
    {
        private readonly OAuth2AuthenticationOptions _options;

        public TokenClientAuthenticatorFactory(OAuth2AuthenticationOptions options)
        {
            _options = options;
        }

        /// <summary>
        /// Builds the configured client sign-in method, wrapped together with the extra
        /// authorisation data only when an appender factory is set.
        /// </summary>
        public ITokenClientAuthenticator Create()
        {
            var coreAuthenticator = CreateCoreAuthenticator();

            if (_options.TokenEndpointAuthorisationAppenderFactory is null)
            {
                return coreAuthenticator;
            }
            
            var appenderAuthenticator = new AuthorisationAppenderAuthenticator(_options.TokenEndpointAuthorisationAppenderFactory.Create(_options));

            // The core method is passed first and the appender second.
            return new CompositeAuthenticator(
            [
                coreAuthenticator,
                appenderAuthenticator
            ]);
        }

        /// <summary>
        /// Any method outside the three listed throws here, so an unsupported setting fails when
        /// the authenticator is built.
        /// </summary>
        private ITokenClientAuthenticator CreateCoreAuthenticator() => _options.ClientAuthenticationMethod switch
        {
            ClientAuthenticationMethods.ClientSecretBasic => CreateClientSecretBasicAuthenticator(),
            ClientAuthenticationMethods.ClientSecretPost => CreateClientSecretPostAuthenticator(),
            ClientAuthenticationMethods.PrivateKeyJwt => CreatePrivateKeyJwtAuthenticator(),
            _ => throw new NotSupportedException($"Client authentication method '{_options.ClientAuthenticationMethod}' is not supported")
        };

        private BasicAuthenticator CreateClientSecretBasicAuthenticator() => new()
        {
            ClientId = _options.ClientId,
            ClientSecret = _options.ClientSecret
        };

        private PostCredentialsAuthenticator CreateClientSecretPostAuthenticator() => new()
        {
            ClientId = _options.ClientId,
            ClientSecret = _options.ClientSecret
        };

        /// <summary>
        /// The token endpoint address is carried into the signed assertion, so TokenEndpointUri
        /// must be set for this method or building fails.
        /// </summary>
        private PrivateKeyJwtAuthenticator CreatePrivateKeyJwtAuthenticator() => new()
        {
            ClientId = _options.ClientId,
            Certificate = _options.Certificate,
            TokenEndpoint = _options.TokenEndpointUri.ToString()
        };
    }
}
