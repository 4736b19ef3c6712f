/*
 * Carries a username, password and read-only role list for updating a user.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class UpdateUserRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public IReadOnlyList<string> Roles { get; set; }
    }
}
