/*
 * Username and password authentication, serialized with discriminator 1. Both setters pass through
 * ModelBase.SetProperty.
 */
namespace PriraTor.RestSync.Api.Models;

public class BasicAuthenticationModel : AuthenticationModel
{
    private string? _username;
    private string? _password;
    
    /// <summary>
    /// Runs on deserialization as well, so the ignored AuthenticationType still reads Basic.
    /// </summary>
    public BasicAuthenticationModel()
    {
        AuthenticationType = AuthenticationTypes.Basic;
    }
    
    public string? Username
    {
        get => _username;
        set => SetProperty(ref _username, value);
    }

    public string? Password
    {
        get => _password;
        set => SetProperty(ref _password, value);
    }
}
