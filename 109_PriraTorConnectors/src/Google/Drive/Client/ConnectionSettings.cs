/*
 * Holds the three OAuth values read from connector settings for building authentication options.
 */
namespace PriraTor.Connectors.Google.Drive.Client
{
    internal record ConnectionSettings
    {
        public string ClientId { get; init; }
        public string ClientSecret { get; init; }
        public string RedirectUri { get; init; }
    }
}
