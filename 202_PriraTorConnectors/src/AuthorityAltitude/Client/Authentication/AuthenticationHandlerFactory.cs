/*
 * Builds the OAuth authentication handler for the connector's web API client. Create maps the
 * connector options and requires a connection id on the context. It then resolves an OAuth2
 * handler factory from the context's services, asks that factory for a handler and wraps the
 * result in OAuthAuthenticationHandler.
 */
using System;

using PriraTor.Connectors.AuthorityAltitude.Authentication;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.AuthorityAltitude.Client.Authentication
{
    public class AuthenticationHandlerFactory
    {
        public Ixlevan.AuthorityAltitude.WebApi.IAuthenticationHandler Create(IContext context, OAuthAuthenticationOptions options)
        {
            // map options to oauth options
            var oauth_options = OAuthAuthenticationOptionsMapper.Map(options);

            // Null and empty connection ids are both rejected, before any service is resolved.
            if (string.IsNullOrEmpty(context.ConnectionId))
            {
                throw new Exception("A connection id is required for OAuth token management and data caching but there is none available in the current context. Please migrate your connection settings to " +
                                    "a connection profile to resolve this issue.");
            }

            // get the authentication provider 
            var factory = context.GetService<PriraTor.Integrations.Authentication.OAuth2.IOAuth2AuthenticationHandlerFactory>() ?? throw new Exception("Authentication handler factory is not available");
            // A null handler from the factory becomes an exception, so the wrapper never receives
            // null.
            var handler = factory.Create(oauth_options) ?? throw new Exception("Authentication handler not resolved");

            return new OAuthAuthenticationHandler(handler);
        }
    }
}
