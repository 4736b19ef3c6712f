using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client
{
    /// <summary>
    /// Values read from the connection settings by the client connector's LoadConnectionSettings (as the service
    /// connector's own record holds them); TenantId is null when the setting is empty.
    /// </summary>
    internal record ConnectionSettings
    {
        public string OAuthRegistration { get; init; }

        public string TenantId { get; init; }

        public string ClientId { get; init; }

        public string ClientSecret { get; init; }

        public string RedirectUri { get; init; }

        public OAuth2GrantTypes GrantType { get; init; }
    }
}
