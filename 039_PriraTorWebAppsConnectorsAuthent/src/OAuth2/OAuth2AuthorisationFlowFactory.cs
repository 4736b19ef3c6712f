/*
 * Builds the authorisation flow that matches the grant type in the options. Each of the three
 * supported grant types gets its own request authenticator from TokenClientAuthenticatorFactory.
 * It also gets a token endpoint client from the injected factory, configured with the endpoint
 * URI, that authenticator and the SSL-error setting. Any other grant type throws.
 */
using System;
using PriraTor.WebApps.Connectors.Authentication.OAuth2.Flows;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2
{
    /// <summary>
    /// Creates the OAuth 2.0 authorisation flow for the configured grant type.
    /// </summary>
    public class OAuth2AuthorisationFlowFactory
    {
        /// <summary>
        /// Supplies the token endpoint client for every flow this factory builds.
        /// </summary>
        private readonly IOAuth2TokenEndpointClientFactory _tokenEndpointClientFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuth2AuthorisationFlowFactory" /> class.
        /// </summary>
        /// <param name="tokenEndpointClientFactory">The token endpoint client factory.</param>
        public OAuth2AuthorisationFlowFactory(IOAuth2TokenEndpointClientFactory tokenEndpointClientFactory)
        {
            _tokenEndpointClientFactory = tokenEndpointClientFactory;
        }

        /// <summary>
        /// Creates OAuth 2.0 authorisation logic for the configured provider.
        /// </summary>
        public IOAuth2AuthorisationFlow Create(OAuth2AuthenticationOptions options)
        {
            // Grant types with no matching case fall to the discard arm, which throws
            // NotSupportedException without a message.
            IOAuth2AuthorisationFlow authorisationFlow = options.GrantType switch
            {
                OAuth2GrantTypes.ClientCredentials => CreateClientCredentialsFlow(options),
                OAuth2GrantTypes.PasswordCredentials => CreatePasswordCredentialsFlow(options),
                OAuth2GrantTypes.TokenExchange => CreateTokenExchangeFlow(options),
                _ => throw new NotSupportedException(),
            };

            return authorisationFlow;
        }

        /// <summary>
        /// The three builder methods are identical apart from the flow type they construct.
        /// </summary>
        private ClientCredentialsFlow CreateClientCredentialsFlow(OAuth2AuthenticationOptions options)
        {
            // The authenticator is created once and passed both to the endpoint client and to the
            // flow, so both hold the same instance.
            var tokenClientAuthenticator = new TokenClientAuthenticatorFactory(options)
                .Create();

            return new ClientCredentialsFlow(
                CreateTokenEndpointClient(options, tokenClientAuthenticator),
                tokenClientAuthenticator,
                options);
        }

        private PasswordCredentialsFlow CreatePasswordCredentialsFlow(OAuth2AuthenticationOptions options)
        {
            var tokenClientAuthenticator = new TokenClientAuthenticatorFactory(options)
                .Create();

            return new PasswordCredentialsFlow(
                CreateTokenEndpointClient(options, tokenClientAuthenticator),
                tokenClientAuthenticator,
                options);
        }

        private TokenExchangeFlow CreateTokenExchangeFlow(OAuth2AuthenticationOptions options)
        {
            var tokenClientAuthenticator = new TokenClientAuthenticatorFactory(options)
                .Create();

            return new TokenExchangeFlow(
                CreateTokenEndpointClient(options, tokenClientAuthenticator),
                tokenClientAuthenticator,
                options);
        }

        private IOAuth2TokenEndpointClient CreateTokenEndpointClient(OAuth2AuthenticationOptions options, ITokenHttpRequestAuthenticator requestAuthenticator)
        {
            // The endpoint configuration carries the options' token URI and
            // IgnoreSslCertificateErrors value, together with the authenticator built by the
            // caller.
            var configuration = new TokenEndpointOptions(
                options.TokenEndpointUri,
                requestAuthenticator,
                options.IgnoreSslCertificateErrors
            );

            // Each flow built here asks the injected factory for a client with its own
            // configuration.
            var tokenEndpointClient = _tokenEndpointClientFactory.Create(configuration);

            return tokenEndpointClient;
        }
    }
}
