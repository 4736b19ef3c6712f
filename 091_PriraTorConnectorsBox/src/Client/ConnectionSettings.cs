/*
 * Holds the four connection setting values that Connector.LoadSettings reads, one per setting id.
 */
namespace PriraTor.Connectors.Box.Client
{
    record class ConnectionSettings
    {
        public string OAuthRegistration { get; init; } = null!;

        public string ClientId { get; init; } = null!;

        public string ClientSecret { get; init; } = null!;

        public string RedirectUri { get; init; } = null!;
    }
}
