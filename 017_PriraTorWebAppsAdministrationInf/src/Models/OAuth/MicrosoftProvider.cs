/*
 * An OAuth provider type with no members of its own.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.OAuth
{
    public class MicrosoftProvider : OAuthProvider
    {
    }
}
