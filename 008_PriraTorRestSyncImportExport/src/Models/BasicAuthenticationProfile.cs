/*
 * Authentication profile with a username and password, discriminator Basic.
 */
namespace PriraTor.RestSync.ImportExport.Models;

public class BasicAuthenticationProfile : AuthenticationProfile
{
    public string Username { get; set; }
    public string Password { get; set; }
}
