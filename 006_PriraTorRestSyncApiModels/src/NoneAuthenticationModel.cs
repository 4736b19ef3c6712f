/*
 * Authentication with no settings. Discriminator 0 deserializes to this class.
 */
namespace PriraTor.RestSync.Api.Models;

public class NoneAuthenticationModel : AuthenticationModel
{
    public NoneAuthenticationModel()
    {
        AuthenticationType = AuthenticationTypes.None;
    }
}
