/*
 * Configures an external identity provider: an Enabled switch, the authority, the client ID and
 * secret, and a list of default user role names.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class IdentityProviderSettings
    {
        public bool Enabled { get; set; }

        public string Authority { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public List<string> DefaultUserRoles { get; set; }
    }
}
