/*
 * An OAuth provider type that adds no settings to its base.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.OAuth
{
    public class BlackbaudProvider : OAuthProvider
    {
        public BlackbaudProvider()
        {
        }
    }
}
