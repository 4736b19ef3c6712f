/*
 * Holds a connection's OAuth registration, client credentials and redirect URI as init-only
 * values.
 */
namespace PriraTor.Connectors.Box.Service
{
    record ConnectionSettings
    {
        public string OAuthRegistration { get; init; }
        public string ClientId { get; init; }
        public string ClientSecret { get; init; }
        public string RedirectUri { get; init; }
    }
}
