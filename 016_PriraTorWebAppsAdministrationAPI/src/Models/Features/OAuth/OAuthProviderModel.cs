/*
 * Carries an OAuth provider's state to API callers, where TokenExpiresAt is not stored but
 * computed by OAuthProfile from LastUpdated and TokenDuration seconds.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Features.OAuth
{
    public class OAuthProviderModel
    {
        public Guid Id { get; set; }

        public string ProviderType { get; set; }

        public DateTimeOffset? LastUpdated { get; set; }

        public int TokenDuration { get; set; }

        public DateTimeOffset? TokenExpiresAt { get; set; }
        
        public string Status { get; set; }

        public string ProviderIdentifier { get; set; }
    }
}
