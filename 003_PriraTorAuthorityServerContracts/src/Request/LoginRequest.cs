/*
 * Plain data carrier pairing a username with a password.
 */
namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class LoginRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
