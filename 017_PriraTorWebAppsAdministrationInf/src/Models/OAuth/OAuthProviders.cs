/*
 * Holds the OAuth providers in a public field that starts as an empty list.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.OAuth
{
    public class OAuthProviders
    {
        public List<OAuthProvider> Providers = [];
    }
}
