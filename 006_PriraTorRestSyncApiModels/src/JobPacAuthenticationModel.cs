/*
 * Settings for the JobPac authentication kind, serialized with discriminator 3. It holds
 * credentials, an encryption key, an endpoint, and application version, code and environment
 * strings. The constructor fixes AuthenticationType to match that discriminator, and every setter
 * goes through SetProperty.
 */
namespace PriraTor.RestSync.Api.Models;

public class JobPacAuthenticationModel : AuthenticationModel
{
    private string? _username;
    private string? _password;
    private string? _encryptionKey;
    private string? _endPoint;
    private string? _appVersion;
    private string? _appCode;
    private string? _environment;
    
    /// <summary>
    /// Also runs when JSON is deserialized, so the ignored AuthenticationType is JobPac even though
    /// the payload never carries that property.
    /// </summary>
    public JobPacAuthenticationModel()
    {
        AuthenticationType = AuthenticationTypes.JobPac;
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

    public string? EncryptionKey
    {
        get => _encryptionKey;
        set => SetProperty(ref _encryptionKey, value);
    }

    public string? EndPoint
    {
        get => _endPoint;
        set => SetProperty(ref _endPoint, value);
    }

    public string? AppVersion
    {
        get => _appVersion;
        set => SetProperty(ref _appVersion, value);
    }

    public string? AppCode
    {
        get => _appCode;
        set => SetProperty(ref _appCode, value);
    }

    public string? Environment
    {
        get => _environment;
        set => SetProperty(ref _environment, value);
    }
}
