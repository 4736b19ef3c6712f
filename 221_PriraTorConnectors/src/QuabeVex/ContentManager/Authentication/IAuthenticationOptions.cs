namespace PriraTor.Connectors.QuabeVex.ContentManager.Authentication;

/// <summary>
/// How the client signs in; TrimClientFactory picks the client set-up by the options' class.
/// </summary>
internal interface IAuthenticationOptions
{
    AuthenticationTypes Type { get; }
}
