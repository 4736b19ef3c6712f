/*
 * Plain data carrier holding a username, a password and a new password.
 */
namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class UpdateUserPasswordRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string NewPassword { get; set; }
    }
}
