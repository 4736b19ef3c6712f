/*
 * Carries the username, password and a read-only list of role names for a new user.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class CreateUserRequest
    {
        public string Username { get; set; }
        public IReadOnlyList<string> Roles { get; set; }
        public string Password { get; set; }
    }
}
