/*
 * Describes a user by ID, username, display name, role and permission names, and claims.
 * JsonProperty fixes the names displayName and claims in Newtonsoft.Json output.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class CurrentUser
    {
        public string Id { get; set; }
        public string Username { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        public IReadOnlyList<string> Roles { get; set; }
        public IReadOnlyList<string> Permissions { get; set; }

        [JsonProperty("claims")]
        public IReadOnlyList<Claim> Claims { get; set; }
    }
}
