using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Core.Integrations.Connectors.Authentication.OAuth2
{
    /// <summary>
    /// Factory which throws an exception when creating the authentication handler
    /// </summary>
    /// <remarks>
    /// When using a connection setting migrated from an older version of PriraTor, the authentication handler may not be available
    /// and using this class will prevent the connector from being used.
    /// </remarks>
    internal class UnavailableOAuth2AuthenticationHandlerFactory : IOAuth2AuthenticationHandlerFactory
    {
        /// <inheritdoc/>
        public IOAuth2AuthenticationHandler Create(OAuth2AuthenticationOptions options)
        {
            // Throws for every options value, so a connector that needs OAuth token management
            // fails here instead of going on without a handler.
            throw new NotSupportedException("OAuth token management is not available in the current context. Please migrate your connection settings to a connection profile to resolve this issue.");
        }
    }
}
