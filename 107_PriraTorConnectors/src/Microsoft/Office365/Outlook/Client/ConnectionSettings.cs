using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client
{
    /// <summary>
    /// Values read from the connection settings by the connector's LoadSettings; TenantId is null when the setting is
    /// blank.
    /// </summary>
    internal record ConnectionSettings
    {
        public string OAuthRegistration { get; init; }

        public string TenantId { get; init; }

        public string ClientId { get; init; }

        public string ClientSecret { get; init; }

        public string RedirectUri { get; init; }

        public OAuth2GrantTypes GrantType { get; init; }

        public bool AllowSharedMailbox { get; init; }
    }
}
