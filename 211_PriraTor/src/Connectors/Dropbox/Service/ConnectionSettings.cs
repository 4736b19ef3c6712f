/*
 * Holds the four connection values read from settings; each property name also serves as its
 * setting key.
 */
namespace PriraTor.Connectors.Dropbox.Service
{
    internal record ConnectionSettings
    {
        public string OAuthRegistration { get; init; }
        public string ClientId          { get; init; }
        public string ClientSecret      { get; init; }
        public string RedirectUri       { get; init; }
    }
}
