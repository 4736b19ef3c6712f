/*
 * Server URL and credentials that Connector.LoadConnectionSettings reads from connection settings.
 */
namespace PriraTor.Connectors.WebDav.Common
{
    public record ConnectionSettings
    {
        public string Server { get; init; }
        public string Username { get; init; }
        public string Password { get; init; }
    }
}
