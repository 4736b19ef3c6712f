/*
 * OAuth provider that refers to an external connection by its Guid.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.OAuth
{
    public class MicrosoftCustomProvider : OAuthProvider
    {
        public Guid ExternalConnectionId { get; set; }
    }
}
