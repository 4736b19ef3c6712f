/*
 * Holds the OAuth client registration values; as a record, its instances compare by value.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint.Library
{
    public record OAuthConnectionSettings
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string RedirectUri { get; set; }
    }
}
