/*
 * One user found by a search: display name, username, email and the user's role names.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Authentication.Providers
{
    public class UserSearchResult
    {
        public string DisplayName { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public IEnumerable<string> Roles { get; set; }
    }
}
