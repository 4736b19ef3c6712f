/*
 * Response shape of the current-user endpoint, filled by GetCurrentUserHandler. ClaimDto is a flat
 * type/value pair for each claim on the principal.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Account.API.Models.Account
{
    public class UserModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Source { get; set; }
        public string Homepage { get; set; }
        /// <summary>
        /// Short-time text in the server's current culture, or null when unset or unparseable.
        /// </summary>
        public string DigestTime { get; set; }
        public string IntrayTime { get; set; }
        /// <summary>
        /// Stored days split on ';', or null when the profile has none.
        /// </summary>
        public string[] IntrayDays { get; set; }
        public bool Authenticated { get; set; }
        public string[] Groups { get; set; }
        public string[] NorvetraGroups { get; set; }
        public DefinedValueModel[] NorvetraDefinedValues { get; set; }
        public string Email { get; set; }
        public IEnumerable<ClaimDto> Claims { get; set; }
    }

    public class ClaimDto
    {
        public string Type { get; set; }
        public string Value { get; set; }
    }
}
